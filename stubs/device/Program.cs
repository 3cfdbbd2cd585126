// Starts the backend stand-in and the app on the phone stand-in, then reads commands from standard input.
using System;
using Backend;
using communityhealth;
using DeviceStandIn;

var backend = BackendServer.StartAsync().GetAwaiter().GetResult();
App.BackendAddress = backend.Address;
using var phone = new Phone();
phone.Start();
Console.WriteLine(phone.Screen);
phone.Settle();
while (true)
{
	Console.WriteLine(phone.Screen);
	Console.Write("> ");
	var line = Console.ReadLine();
	if (line == null || line.Trim() == "quit")
		break;
	try
	{
		phone.Run(line);
		foreach (var address in phone.Opened)
			Console.WriteLine("opened: " + address);
		phone.Opened.Clear();
	}
	catch (Exception e)
	{
		Console.WriteLine(e is ArgumentException ? e.Message : e.ToString());
	}
}
