// Stand-in for an SMS gateway: each message is written to the server's output, where the person running it reads it.
using System;

namespace SmsGateway
{
    public static class Gateway
    {
        public static void Send(string destination, string body)
        {
            Console.WriteLine("SMS to " + destination + ": " + body);
        }
    }
}
