/*
 * Exercises ColorSyncLib against a monitor layout that the static constructor describes once:
 * three adapters, the first driving two cloned monitors. One test checks the enumeration lists
 * from Alririo_Read_EDID. The others go through ConceptD_Color_Sync, where each call names a model
 * and that model's index among the listed monitors. Each test opens its monitor with InitMCCS
 * before querying it, and the results return -2 for rejected arguments or modes and -1 when no
 * monitor is open.
 */
using System;
using System.IO;
using ColorSyncLib.Example;
using Xunit;

namespace ColorSyncLib.Tests
{
    /// <summary>
    /// Runs the library on the native stand-in. DISPLAY1 drives two monitors (a clone): CP3271K P,
    /// then CM9999; DISPLAY2 drives another CM9999; DISPLAY3 a CM2241W. The two CM9999 differ in
    /// their support bits, which tells which one is open.
    /// </summary>
    public class ColorSyncTests
    {
        const uint FIRST_CM9999_BITS = 0x0005;   // bits 0 and 2: slots 13 and 11
        const uint SECOND_CM9999_BITS = 0x1000;  // bit 12: slot 14
        const long DEFAULT_SLOTS = 0x7001B;      // slots 0, 1, 3, 4 and 16 to 18

        /// <summary>
        /// The static constructor runs before any test in the class, so the registry path and the
        /// monitor layout are in place before the library first reads them.
        /// </summary>
        static ColorSyncTests()
        {
            // Mono keeps HKLM in files; a folder in the test's output keeps the machine's untouched.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
            // Adapters are separated by ';' and the monitors on one adapter by ','. Their order
            // sets the list order and the clone positions checked below.
            StandInHost.Describe(
                @"\\.\DISPLAY1=" + StandInHost.Monitor("CP3271K P", 1, 0) + "," + StandInHost.Monitor("CM9999", 2, FIRST_CM9999_BITS) +
                @";\\.\DISPLAY2=" + StandInHost.Monitor("CM9999", 3, SECOND_CM9999_BITS) +
                @";\\.\DISPLAY3=" + StandInHost.Monitor("CM2241W", 4, 0));
        }

        [Fact]
        public void ListConnectMonitor_GivesEachMonitorItsModelAdapterAndClonePosition()
        {
            // Resetting first makes the lists start empty, whatever earlier calls added.
            Alririo_Read_EDID.AlririoReset_AllList();
            Alririo_Read_EDID.AlririoListConnectMonitor();

            Assert.Equal(new[] { "CP3271K P", "CM9999", "CM9999", "CM2241W" }, Alririo_Read_EDID.Get_Monitor_ModelName_List());
            Assert.Equal(new[] { @"\\.\DISPLAY1", @"\\.\DISPLAY1", @"\\.\DISPLAY2", @"\\.\DISPLAY3" }, Alririo_Read_EDID.Get_Monitor_DeviceName_List());
            // Both monitors on DISPLAY1 are flagged as clones. Monitors alone on an adapter get 0.
            Assert.Equal(new[] { 1, 1, 0, 0 }, Alririo_Read_EDID.Get_Monitor_IsClone_List());
            // The clone index is the monitor's position on its adapter, so the second monitor on
            // DISPLAY1 gets 1.
            Assert.Equal(new[] { 0, 1, 0, 0 }, Alririo_Read_EDID.Get_Monitor_CloneIndex_List());

            Alririo_Read_EDID.AlririoReset_AllList();
            Assert.Empty(Alririo_Read_EDID.Get_Monitor_ModelName_List());
        }

        [Fact]
        public void InitMCCS_OpensTheNthMonitorOfTheModelAndFailsPastTheLast()
        {
            // Index 0 picks the first CM9999 in list order, the one cloned on DISPLAY1. Its mask
            // is 0x7001B | 0x2000 | 0x800 = 0x7281B.
            Assert.True(ConceptD_Color_Sync.InitMCCS("CM9999", 0));
            Assert.Equal(DEFAULT_SLOTS | (1 << 13) | (1 << 11), ConceptD_Color_Sync.GetSupportProfile("CM9999", 0));

            // The lowercase name still matches. Index 1 reaches the CM9999 on DISPLAY2, giving
            // 0x7001B | 0x4000 = 0x7401B.
            Assert.True(ConceptD_Color_Sync.InitMCCS("cm9999", 1));
            Assert.Equal(DEFAULT_SLOTS | (1 << 14), ConceptD_Color_Sync.GetSupportProfile("CM9999", 1));

            // There are only two CM9999, so index 2 fails. After that, no monitor is open and the
            // mask query returns -1.
            Assert.False(ConceptD_Color_Sync.InitMCCS("CM9999", 2));
            Assert.Equal(-1, ConceptD_Color_Sync.GetSupportProfile("CM9999", 2));
        }

        [Fact]
        public void GetSupportProfile_RejectsBadArgumentsAndGivesTheKnownModelsTheirFixedMasks()
        {
            // An unknown model or a negative index returns -2, which keeps bad arguments apart
            // from the -1 of nothing open.
            Assert.Equal(-2, ConceptD_Color_Sync.GetSupportProfile("XV272", 0));
            Assert.Equal(-2, ConceptD_Color_Sync.GetSupportProfile("CP3271K P", -1));

            Assert.True(ConceptD_Color_Sync.InitMCCS("CP3271K P", 0));
            Assert.Equal(0x48B1B, ConceptD_Color_Sync.GetSupportProfile("CP3271K P", 0));

            Assert.True(ConceptD_Color_Sync.InitMCCS("CM2241W", 0));
            Assert.Equal(0x7C31B, ConceptD_Color_Sync.GetSupportProfile("CM2241W", 0));
        }

        [Fact]
        public void SetProfile_ThenGetCurrentProfile_GivesTheSameModeBack()
        {
            // Each mode is one bit. These bits are set in the masks above: 0x100 and 0x40000 in
            // 0x48B1B, and 0x4000 in 0x7C31B.
            long adobeRGB = 1L << 8, dciP3D63Gamma26 = 1L << 18, customD65Gamma22 = 1L << 14;

            Assert.True(ConceptD_Color_Sync.InitMCCS("CP3271K P", 0));
            Assert.Equal(0, ConceptD_Color_Sync.SetProfile("CP3271K P", 0, adobeRGB));
            Assert.Equal(adobeRGB, ConceptD_Color_Sync.GetCurrentProfile("CP3271K P", 0));
            Assert.Equal(0, ConceptD_Color_Sync.SetProfile("CP3271K P", 0, dciP3D63Gamma26));
            Assert.Equal(dciP3D63Gamma26, ConceptD_Color_Sync.GetCurrentProfile("CP3271K P", 0));

            Assert.True(ConceptD_Color_Sync.InitMCCS("CM2241W", 0));
            Assert.Equal(0, ConceptD_Color_Sync.SetProfile("CM2241W", 0, customD65Gamma22));
            Assert.Equal(customD65Gamma22, ConceptD_Color_Sync.GetCurrentProfile("CM2241W", 0));
        }

        [Fact]
        public void SetProfile_RefusesModesTheModelDoesNotTake()
        {
            Assert.True(ConceptD_Color_Sync.InitMCCS("CP3271K P", 0));
            // Neither 0x20000 nor 0x80000 is set in 0x48B1B, so both modes are refused.
            Assert.Equal(-2, ConceptD_Color_Sync.SetProfile("CP3271K P", 0, 1L << 17));
            Assert.Equal(-2, ConceptD_Color_Sync.SetProfile("CP3271K P", 0, 1L << 19));
        }

        [Fact]
        public void AfterCloseMCCS_TheCallsReturnMinusOne()
        {
            Assert.True(ConceptD_Color_Sync.InitMCCS("CM2241W", 0));
            ConceptD_Color_Sync.CloseMCCS();

            Assert.Equal(-1, ConceptD_Color_Sync.GetSupportProfile("CM2241W", 0));
            Assert.Equal(-1, ConceptD_Color_Sync.GetCurrentProfile("CM2241W", 0));
            // Bit 9 is set in 0x7C31B, so this -1 comes from the closed state and not from the
            // mode.
            Assert.Equal(-1, ConceptD_Color_Sync.SetProfile("CM2241W", 0, 1L << 9));
        }
    }
}
