/*
 * Checks that _WebClient fails cleanly when no server answers, that it parses JSON into a list of
 * SomeDataClass, and that it throws on cut-off JSON text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using GE73_Sync;
using Xunit;

namespace Tests.GE73Sync
{
    public class WebClientTests
    {
        [Fact]
        public void Connection_WebServer_returns_false_when_no_service_answers()
        {
            // Binding to port 0 takes a free port from the OS. Stopping the listener leaves that
            // port with nothing answering, so the connection attempt must fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.False(new _WebClient { iPortNumber = port }.Connection_WebServer("/"));
        }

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
            Assert.ThrowsAny<Exception>(() => new _WebClient().JsonDeserialize<List<_WebClient.SomeDataClass>>("[{\"Success\": tru"));
        }
    }
}
