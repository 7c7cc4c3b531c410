// The start: the phone runs PrivateDiary on the console, reading the user's commands from standard input.
using System;
using PhoneHost;

var phone = new Phone();
Console.Write(phone.Screen());
string command;
while (!phone.Closed && (command = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + command);
    phone.Do(command);
    if (!phone.Closed)
    {
        Console.Write(phone.Screen());
    }
}
if (!phone.Closed)
{
    phone.Close();
}
