// Drive stand-in program: DriveSimulator <port> [product=family.derivative] [menu.parameter=value ...]
// (product=F.P plays that drive of the sample device data, its parameters at their defaults: 5.1 the SD100, 5.2 the SD200,
// 0.1 the M700, 0.10 the H300, 0.23 the F600, 2.1 the S100; without it, family 0, derivative 0, no data). The
// menu.parameter=value settings that follow override.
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
                        drive.LoadProduct(int.Parse(parts[1], CultureInfo.InvariantCulture), int.Parse(parts[2], CultureInfo.InvariantCulture));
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
