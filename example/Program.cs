using System;
using System.Globalization;
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.Example
{
    /// <summary>
    /// Starts the HUD, then reads lines from standard input: "TelemetryId value" sets a reading,
    /// "vehicle" hands the vehicle service its info, and "wait seconds" runs frames and prints what
    /// both panels show.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();

            host.Start();

            string line;

            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }

                if (words[0] == "vehicle")
                {
                    host.Vehicles.SetStaticInfo(new UserVehicleHelper());
                }
                else if (words[0] == "wait")
                {
                    host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));

                    Console.WriteLine("t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture));

                    Console.WriteLine("  " + Host.Show(host.OnboardTechnology));

                    Console.WriteLine("  " + Host.Show(host.PressionHeatBatteryOthers));
                }
                else
                {
                    host.Telemetry.SetValue(Enum.Parse<TelemetryId>(words[0]), float.Parse(words[1], CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
