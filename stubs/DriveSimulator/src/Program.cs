// Drive stand-in program: DriveSimulator <port> [product=family.derivative] [menu.parameter=value ...]
// (product=5.2 identifies as the sample SD200, 5.1 as the SD100; without it, as family 0, derivative 0).
// Listens on 127.0.0.1:<port> until Enter is pressed (with no input, until stopped).
namespace DriveSimulator
{
    using System;
    using System.Globalization;

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], NumberStyles.None, CultureInfo.InvariantCulture, out int port))
            {
                Console.Error.WriteLine("usage: DriveSimulator <port> [product=family.derivative] [menu.parameter=value ...]");
                return 2;
            }
            using (var drive = new Drive(port, "1234567890", "Drive stand-in"))
            {
                for (int i = 1; i < args.Length; i++)
                {
                    string[] parts = args[i].Split('=', '.');
                    if (parts[0] == "product")
                    {
                        drive.Family = int.Parse(parts[1], CultureInfo.InvariantCulture);
                        drive.Derivative = int.Parse(parts[2], CultureInfo.InvariantCulture);
                        continue;
                    }
                    drive.Set(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture));
                }
                drive.Start();
                Console.WriteLine("Drive stand-in listening on 127.0.0.1:" + drive.Port);
                if (Console.ReadLine() == null)
                {
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
                }
            }
            return 0;
        }
    }
}
