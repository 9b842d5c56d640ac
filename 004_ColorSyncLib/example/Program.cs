using System;

namespace ColorSyncLib.Example
{
    /// <summary>
    /// Connects a monitor of each model named on the command line, one per adapter, then opens the
    /// first, reads its supported profiles, sets AdobeRGB, reads the current profile back and
    /// closes it.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: mono ColorSyncExample.exe <model name> [<model name> ...]   e.g. \"CP3271K P\" CM2241W");
                return 2;
            }

            string[] adapters = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
                adapters[i] = @"\\.\DISPLAY" + (i + 1) + "=" + StandInHost.Monitor(args[i], i + 1, 0x1FFF);
            StandInHost.Describe(string.Join(";", adapters));

            string model = args[0];
            bool opened = ConceptD_Color_Sync.InitMCCS(model, 0);
            Console.WriteLine("InitMCCS: " + opened);
            Console.WriteLine("GetSupportProfile: 0x" + ConceptD_Color_Sync.GetSupportProfile(model, 0).ToString("X"));
            Console.WriteLine("SetProfile(AdobeRGB): " + ConceptD_Color_Sync.SetProfile(model, 0, 1L << (int)Alririo_MCCS_API.VCP_ADOBERGB_MODE));
            Console.WriteLine("GetCurrentProfile: 0x" + ConceptD_Color_Sync.GetCurrentProfile(model, 0).ToString("X"));
            ConceptD_Color_Sync.CloseMCCS();
            Console.WriteLine("CloseMCCS; GetCurrentProfile: " + ConceptD_Color_Sync.GetCurrentProfile(model, 0));
            return opened ? 0 : 1;
        }
    }
}
