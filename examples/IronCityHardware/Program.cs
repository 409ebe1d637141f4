// 004 example: initialize the client library, list the hardware and the available stress tests.
using System;
using IronCity.Core.Client;

static class Program
{
    static void Main()
    {
        var client = new ClientLibrary();
        client.Initialize(false, string.Empty);
        IoC.RegisterInstance<IClientLibrary>(client);

        foreach (var item in client.GetHardware())
        {
            Console.WriteLine("{0} / {1}: {2}", item.Category, item.Name, item.Value);
        }
        foreach (var test in client.StressTesting.AvailableTests)
        {
            Console.WriteLine("Test: {0} - {1}", test.Name, test.Description);
        }
        client.Close();
    }
}
