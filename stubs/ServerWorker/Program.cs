// Stand-in for the server worker, the program that receives the server's messages through the
// named pipe "ServerWorker": it prints each message it receives.
using System;
using System.IO;
using System.IO.Pipes;

while (true)
{
    using var pipe = new NamedPipeServerStream("ServerWorker", PipeDirection.In);
    pipe.WaitForConnection();
    using var reader = new StreamReader(pipe);
    string line;
    while ((line = reader.ReadLine()) != null)
        Console.WriteLine(line);
}
