using System;
using System.Collections.Generic;
using GE73_Sync;
using Xunit;

namespace Tests.GE73Sync
{
    public class WebClientTests
    {
        [Fact]
        public void JsonDeserialize_reads_the_appdisplayed_reply()
        {
            var posts = new _WebClient().JsonDeserialize<List<_WebClient.SomeDataClass>>(
                "[{\"Success\": true, \"LastAppDisplayed\": \"com.dts.freefireth/com.dts.freefireth.FFMainActivity\"}]");
            Assert.True(posts[0].Success);
            Assert.Equal("com.dts.freefireth/com.dts.freefireth.FFMainActivity", posts[0].LastAppDisplayed);
        }

        [Fact]
        public void JsonDeserialize_throws_on_malformed_text()
        {
            // A truncated document must throw rather than yield a partial list. ThrowsAny accepts
            // whatever exception type the deserializer raises.
            Assert.ThrowsAny<Exception>(() => new _WebClient().JsonDeserialize<List<_WebClient.SomeDataClass>>("[{\"Success\": tru"));
        }
    }
}
