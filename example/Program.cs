/*
 * Checks the arguments, creates a log and trims it, then drives one Flash75API session in a fixed
 * order: InitializeSystem, ImagePath, Modeling, ResumeModeling, MoveHome and FinalizeSystem,
 * printing the counters after each step.
 */
using System;
using System.IO;
using Flash75Core;
using TelroNia;

namespace Flash75Example
{
    /// <summary>
    /// Plays the host application's part: runs a build of the layer images in a folder through
    /// Flash75API, pausing once at a layer, and logs the result with LogFile.
    ///   Flash75Example IMAGEFOLDER [PAUSELAYER]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Flash75Example IMAGEFOLDER [PAUSELAYER]");
                // Exit code 2 marks a usage error; 0 is returned after a full run.
                return 2;
            }
            // With no second argument the run pauses at layer 2; an argument that is not a number
            // makes int.Parse throw before anything starts.
            int pauseLayer = args.Length > 1 ? int.Parse(args[1]) : 2;

            LogFile log = new LogFile();
            log.Initilize("F75", "Example", Directory.GetCurrentDirectory());
            log.KillLog(30);

            using (Flash75API api = new Flash75API())
            {
                api.InitializeSystem();
                api.ImagePath = args[0];
                Console.WriteLine("LayerCount={0} SliceThickness={1}", api.LayerCount, api.SliceThickness);

                // Printing the result and CurrentLayer before and after ResumeModeling shows where
                // the run stopped and where it ended.
                bool finished = api.Modeling(1, pauseLayer);
                Console.WriteLine("Modeling finished={0} CurrentLayer={1}", finished, api.CurrentLayer);
                finished = api.ResumeModeling();
                Console.WriteLine("ResumeModeling finished={0} CurrentLayer={1}", finished, api.CurrentLayer);

                api.MoveHome();
                Console.WriteLine("CurrentLayer={0} IsConnectCable={1} IsEmergencyStop={2}", api.CurrentLayer, api.IsConnectCable(), api.IsEmergencyStop());
                log.WriteLog(LogFile.enLogLevel.Warning, "Built {0} layers of {1}", api.CurrentLayer, args[0]);
                // FinalizeSystem is called inside the using block, before the API object is
                // disposed.
                api.FinalizeSystem();
            }
            return 0;
        }
    }
}
