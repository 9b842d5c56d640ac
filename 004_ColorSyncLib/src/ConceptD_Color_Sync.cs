/*
 * Drives the display mode of supported external monitors over MCCS through static methods that
 * share one flag, MCCS_status. InitMCCS must run first. It refreshes the EDID monitor list, picks
 * the Nth connected monitor whose model name matches, and opens an MCCS session for it. After
 * their argument checks, the query and set methods return -1 while the flag is false. Profiles are
 * passed as single-bit masks, 2 raised to a mode index, so a value from GetCurrentProfile can be
 * given straight back to SetProfile, and model-specific branches translate those indices into the
 * command sequences each monitor accepts.
 */
using System;
using System.Linq;
using System.Threading;

namespace ColorSyncLib
{
    /// <summary>
    /// All members are static, so every caller in the process shares the single MCCS_status flag
    /// and whatever monitor InitMCCS last selected.
    /// </summary>
    public class ConceptD_Color_Sync
    {
        public const string ADOBERGB_MODE = "AdobeRGB";
        public const string SRGB_MODE = "sRGB";
        public const string DCI_P3_D65_GAMMA22 = "DCI-P3(D65, Gamma 2.2)";
        public const string DCI_P3_D65_GAMMA26 = "DCI-P3(D65, Gamma 2.6)";
        public const string DCI_P3_D63_GAMMA22 = "DCI-P3(D63, Gamma 2.2)";
        public const string DCI_P3_D63_GAMMA26 = "DCI-P3(D63, Gamma 2.6)";

        internal static readonly string[] CONCEPTD_MONITOR_TABLE = { "CP3271K P", "CM2241W" };

        /// <summary>
        /// A model name must contain one of these tags, matched case-sensitively by Contains, or
        /// the profile methods return -2 before any monitor command is sent.
        /// </summary>
        internal const string CONCEPTD_MODLE_MODEL_NAME_TAG_CM = "CM";
        internal const string CONCEPTD_MODLE_MODEL_NAME_TAG_CP = "CP";

        internal const string CONCEPTD_MONITOR_CP3271K_P = "CP3271K P";
        internal const int CP3271K_VCP_SUPPORT_DISPLAY_MODE = 0x1E14;

        internal const string CONCEPTD_MONITOR_CM2241W = "CM2241W";
        internal const int CM2241W_VCP_SUPPORT_DISPLAY_MODE = 0x1E30;

        internal const int BYTE_SZIE = 8;
        internal static int MCCS_QUERY_LATENCY = 500;

        /// <summary>
        /// Milliseconds passed to Thread.Sleep: SetProfile waits this long after switching display
        /// mode and again after setting the color space, so each write is applied before the next
        /// one is sent.
        /// </summary>
        internal const int SET_DISPLAY_MODE_LATENCY = 1500;
        internal const int SET_COLOR_SAPCE_LATENCY = 1500;

        /// <summary>
        /// Waited before each of the three RGB gain writes, so a full custom DCI-P3 sequence sleeps
        /// 1500 + 1500 + 3 × 500 = 4500 ms in total.
        /// </summary>
        internal const int SET_RGB_GAIN_LATENCY = 500;

        /// <summary>
        /// Gains for the D63 white point; the D63 sequences write D65_GGAIN for green, which has
        /// the same value of 50 as D63_GGAIN.
        /// </summary>
        internal const UInt32 D63_RGAIN = 0x2E; // 46
        internal const UInt32 D63_GGAIN = 0x32; // 50
        internal const UInt32 D63_BGAIN = 0x2A; // 42

        /// <summary>
        /// The D65 white point uses equal gains on all three channels, written in R, G, B order
        /// after gamma.
        /// </summary>
        internal const UInt32 D65_RGAIN = 0x32; // 50
        internal const UInt32 D65_GGAIN = 0x32; // 50
        internal const UInt32 D65_BGAIN = 0x32; // 50

        /// <summary>
        /// Set only by InitMCCS, from the result of init_MCCS, and cleared at the start of each
        /// InitMCCS and by CloseMCCS; the profile methods check it before sending any monitor
        /// command.
        /// </summary>
        internal static bool MCCS_status = false;

        /// <summary>
        /// monitorIndex picks among the monitors whose name matches modelName, counted from 0 in
        /// enumeration order; it is not a position in the full list. Example: with the list [X,
        /// CM2241W, CM2241W] and monitorIndex 1, the first match raises the counter to 1 and the
        /// second match, at list position 2, is initialised. Returns false if there is no such
        /// match.
        /// </summary>
        public static bool InitMCCS(string modelName, int monitorIndex)
        {
            UInt32 Monitor_Index = 0;
            string ConcepD_Monitor_ModelName = "n/a";
            string ConcepD_Monitor_DeviceName = null;
            int ConcepD_Monitor_IsClone = 0;
            int ConcepD_Monitor_CloneIndex = 0;
            int ConcepD_Monitor_Index = 0;

            // Cleared first, so a search that fails or finds no match leaves the flag false
            // instead of reporting an earlier session.
            MCCS_status = false;

            // Rebuilds the monitor lists on every call; the parallel model, device, clone and
            // clone-index lists read below are all indexed by the same position.
            Alririo_Read_EDID.AlririoReset_AllList();
            Alririo_Read_EDID.AlririoListConnectMonitor();

            Console.WriteLine("Target Model = " + modelName);

            for (Monitor_Index = 0; Monitor_Index < Alririo_Read_EDID.Get_Monitor_ModelName_List().Count; Monitor_Index++)
            {
                Console.WriteLine("Get_Monitor_ModelName_List = " + Alririo_Read_EDID.Get_Monitor_ModelName_List()[(int)Monitor_Index]);
                // This match ignores case, but the profile methods compare model names
                // case-sensitively, so callers need the exact EDID spelling to get past both.
                if (string.Compare(Alririo_Read_EDID.Get_Monitor_ModelName_List()[(int)Monitor_Index], modelName, true) == 0)
                {
                    Console.WriteLine("Find Monitor Model = " + modelName);

                    Console.WriteLine("ConcepD_Monitor_Index = " + ConcepD_Monitor_Index);
                    Console.WriteLine("monitorIndex = " + monitorIndex);


                    if (monitorIndex == ConcepD_Monitor_Index)
                    {
                        ConcepD_Monitor_ModelName = Alririo_Read_EDID.Get_Monitor_ModelName_List()[(int)Monitor_Index];
                        ConcepD_Monitor_DeviceName = Alririo_Read_EDID.Get_Monitor_DeviceName_List()[(int)Monitor_Index];
                        ConcepD_Monitor_IsClone = Alririo_Read_EDID.Get_Monitor_IsClone_List()[(int)Monitor_Index];
                        ConcepD_Monitor_CloneIndex = Alririo_Read_EDID.Get_Monitor_CloneIndex_List()[(int)Monitor_Index];

                        // Releases any monitor opened by an earlier call before the new one is
                        // opened.
                        Alririo_MCCS_API.FreePhysicalMonitor();
                        // Passes the position in the full list, not the match counter, together
                        // with the device name and clone data from that same position.
                        MCCS_status = Alririo_MCCS_API.init_MCCS((int)Monitor_Index,
                                                              ConcepD_Monitor_DeviceName,
                                                              ConcepD_Monitor_IsClone,
                                                              ConcepD_Monitor_CloneIndex);

                        Console.WriteLine("init_MCCS = " + MCCS_status.ToString());
                        return MCCS_status;
                    }
                    else
                    {
                        ConcepD_Monitor_Index++;
                    }
                }
            }

            return MCCS_status;
        }

        /// <summary>
        /// Clears the flag before releasing the monitor, so the profile methods stop sending
        /// commands; InitMCCS must run again before further use.
        /// </summary>
        public static void CloseMCCS()
        {
            MCCS_status = false;
            Alririo_MCCS_API.FreePhysicalMonitor();
        }

        /// <summary>
        /// Returns a bitmask of supported profiles, -2 for a negative modelIndex or a name without
        /// a CM or CP tag, and -1 when no session is open. The two known models get fixed masks
        /// instead of a monitor query. modelIndex is only range-checked.
        /// </summary>
        public static Int64 GetSupportProfile(string modelName, int modelIndex)
        {
            Int64 supportProfile = -1;

            // A null modelName throws a NullReferenceException here, because Contains is called on
            // it.
            if (modelIndex < 0 || (!modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CM) && !modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CP)))
                return -2;

            if (MCCS_status == true)
            {
                // This is an exact, case-sensitive match on the full name; other names that carry
                // a CM or CP tag fall through to querying the monitor.
                if (string.Compare(CONCEPTD_MONITOR_CP3271K_P, modelName, false) == 0) //DM is CP
                {
                    supportProfile = 0x48B1B;
                }
                else if (string.Compare(CONCEPTD_MONITOR_CM2241W, modelName, false) == 0) //DM is CM
                {
                    supportProfile = 0x7C31B;
                }
                else
                   supportProfile = Alririo_MCCS_API.Query_Support_Display_Mode();
            }

            return supportProfile;
        }

        /// <summary>
        /// Reads the monitor's current mode index, converts it to the index numbering that
        /// SetProfile uses, and returns it as 2^index. Example: index 3 comes back as 8, and
        /// SetProfile(8) takes log2 back to 3. Returns -2 for bad arguments and -1 when no session
        /// is open.
        /// </summary>
        public static Int64 GetCurrentProfile(string modelName, int modelIndex)
        {
            Int64 currentProfile = -1;

            if (modelIndex < 0 || (!modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CM) && !modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CP)))
                return -2;
            
            if (MCCS_status == true)
            {
                currentProfile = Alririo_MCCS_API.GetCurrentProfile();

                // The *_0XE2 calibration codes, which SetProfile writes when it enters calibration
                // mode, are mapped to the plain calibration indices so the model checks below see
                // a single value.
                if (currentProfile == Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2)
                    currentProfile = Alririo_MCCS_API.VCP_CALIBRATION1_MODE;
                else if (currentProfile == Alririo_MCCS_API.VCP_CALIBRATION2_MODE_0XE2)
                    currentProfile = Alririo_MCCS_API.VCP_CALIBRATION2_MODE;


                if (string.Compare(CONCEPTD_MONITOR_CP3271K_P, modelName, false) == 0) //DM is CP
                {
                    // On this model raw mode 14 is what SetProfile writes (0xE) for DCI-P3 D63
                    // Gamma 2.6, so it is mapped back to that profile index.
                    if (currentProfile == 14)
                    {
                        currentProfile = Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE;
                    }
                    //DCI-P3 cannot be distinguished, return adobeRGB
                    else if ((currentProfile == Alririo_MCCS_API.VCP_CALIBRATION1_MODE) && (Alririo_MCCS_API.IsAdobeRGB_ColorSpace_Calibration_Mode()))
                    {
                        currentProfile = Alririo_MCCS_API.VCP_ADOBERGB_MODE;
                    }
                }
                else if (string.Compare(CONCEPTD_MONITOR_CM2241W, modelName, false) == 0) //DM is CM
                {
                    // On the CM model the same raw value 14 is reported as DCI-P3 D65 Gamma 2.6
                    // instead.
                    if (currentProfile == 14)
                    {
                        currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE;
                    }
                    else if (currentProfile == Alririo_MCCS_API.VCP_CALIBRATION1_MODE)
                    {
                        // Calibration mode is shared by all four DCI-P3 variants, so the color
                        // space state tells them apart. The checks run in order and the first true
                        // one wins; if none is true, the plain calibration index is returned.
                        if (Alririo_MCCS_API.IsP3D65_22_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA22_MODE;    //Custom(D65, Gamma 2.2)
                        else if (Alririo_MCCS_API.IsP3DCI_26_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE;
                        else if (Alririo_MCCS_API.IsP3DCI_22_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA22_MODE;
                        else if (Alririo_MCCS_API.IsP3D65_26_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE;
                    }
                }
                else
                {
                    // Any model other than the two named ones is decoded the same way as the CM
                    // model.
                    if (currentProfile == 14)
                    {
                        currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE;
                    }
                    else if (currentProfile == Alririo_MCCS_API.VCP_CALIBRATION1_MODE)
                    {
                        if (Alririo_MCCS_API.IsP3D65_22_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA22_MODE;    //Custom(D65, Gamma 2.2)
                        else if (Alririo_MCCS_API.IsP3DCI_26_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE;
                        else if (Alririo_MCCS_API.IsP3DCI_22_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA22_MODE;
                        else if (Alririo_MCCS_API.IsP3D65_26_ColorSpace_Calibration_Mode())
                            currentProfile = Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE;
                    }
                }

                Console.WriteLine("GetCurrentProfile = " + currentProfile);

                // Turns the index into a single-bit mask through the floating-point Math.Pow, so
                // index 14 gives 16384.
                return Convert.ToInt64 (Math.Pow(2, currentProfile));
            }


            return -1;
        }

        /// <summary>
        /// Takes a single-bit mask, recovers the index with log2 and applies it. Example: 16384
        /// gives index 14. The cast truncates, so a mask with several bits acts on its highest bit
        /// only: 6 gives log2 ≈ 2.58, so index 2. Returns 0 on success; -1 on a failed write or
        /// when no session is open; -2 for an out-of-range index, a bad name or a mode the CP model
        /// cannot show. Direct writes return whatever Alririo_MCCS_API.SetProfile returns.
        /// </summary>
        public static Int64 SetProfile(string modelName, int modelIndex, Int64 ColorProfile)
        {
            UInt32 targetProfile = 0;
            targetProfile = (UInt32)Math.Log(ColorProfile, 2);


            // Indices above VCP_DCIP3_D63_GAMMA26_MODE are rejected, so that mode is the highest
            // index this method accepts.
            if (((targetProfile < 0) || (targetProfile > Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE)) || (modelIndex < 0) || (!modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CM) && !modelName.Contains(CONCEPTD_MODLE_MODEL_NAME_TAG_CP)) )
                return -2;

            if (MCCS_status == true)
            {
                if (string.Compare(CONCEPTD_MONITOR_CP3271K_P, modelName, false) == 0) //DM is CP
                {
                    // The CP model has a direct mode for D63 Gamma 2.6, written as raw 14;
                    // GetCurrentProfile maps that value back to the same index.
                    if ( targetProfile == Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE )
                    {
                        return Alririo_MCCS_API.SetProfile(0xE);
                    }
                    else if ((targetProfile == Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA22_MODE) || (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA22_MODE) || (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE))
                    {
                        // The other DCI-P3 variants have no path on this model and are reported as
                        // invalid arguments.
                        return -2;
                    }
                    else if (targetProfile == Alririo_MCCS_API.VCP_ADOBERGB_MODE)
                    {
                        // AdobeRGB is reached by entering calibration mode and then selecting its
                        // color space; the method returns -1 if either write fails.
                        if (Alririo_MCCS_API.SetProfile(Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2) == 0)
                        {
                            Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                            if (Alririo_MCCS_API.Monitor_Set_ColorSpace(Alririo_MCCS_API.VCP_COLOR_SPACE_ADOBERGB))
                            {
                                return 0;
                            }
                        }

                        return -1;
                    }

                    return Alririo_MCCS_API.SetProfile(targetProfile);
                }
                else
                {
                    // On non-CP models each DCI-P3 variant runs the same chain, with delays
                    // between steps: calibration mode, DCI-P3 color space, gamma, then the R, G
                    // and B gains. A failed write returns -1 at once, and writes already sent are
                    // not reverted.
                    if (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA22_MODE) //Custom(D65, Gamma 2.2)
                    {
                        if (Alririo_MCCS_API.SetProfile(Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2) == 0)
                        {
                            Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                            if (Alririo_MCCS_API.Monitor_Set_ColorSpace(Alririo_MCCS_API.VCP_COLOR_SPACE_DCIP3)) //Custom
                            {
                                Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                                if (Alririo_MCCS_API.Monitor_Set_Gamma(Alririo_MCCS_API.GAMMA_22_INDEX)) //Gamma 2.2
                                {
                                    Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                    // For the D65 white point all three gains are 50.
                                    if (Alririo_MCCS_API.Monitor_SET_Rgain(D65_RGAIN))
                                    {
                                        Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                        if (Alririo_MCCS_API.Monitor_SET_Ggain(D65_GGAIN))
                                        {
                                            Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                            if (Alririo_MCCS_API.Monitor_SET_Bgain(D65_BGAIN))
                                            {
                                                return 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return -1;
                    }
                    else if (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D65_GAMMA26_MODE) //Custom(D65, Gamma 2.6)
                    {
                        if (Alririo_MCCS_API.SetProfile(Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2) == 0)
                        {
                            Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                            if (Alririo_MCCS_API.Monitor_Set_ColorSpace(Alririo_MCCS_API.VCP_COLOR_SPACE_DCIP3)) //Custom
                            {
                                Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                                if (Alririo_MCCS_API.Monitor_Set_Gamma(Alririo_MCCS_API.GAMMA_26_INDEX)) //Gamma 2.6
                                {
                                    Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                    if (Alririo_MCCS_API.Monitor_SET_Rgain(D65_RGAIN))
                                    {
                                        Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                        if (Alririo_MCCS_API.Monitor_SET_Ggain(D65_GGAIN))
                                        {
                                            Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                            if (Alririo_MCCS_API.Monitor_SET_Bgain(D65_BGAIN))
                                            {
                                                return 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return -1;
                    }
                    else if (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA22_MODE) //DCI-P3(D63, Gamma 2.2)
                    {
                        // The D63 variants differ from the D65 ones only in the red and blue
                        // gains, 46 and 42; green stays at 50.
                        if (Alririo_MCCS_API.SetProfile(Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2) == 0)
                        {
                            Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                            if (Alririo_MCCS_API.Monitor_Set_ColorSpace(Alririo_MCCS_API.VCP_COLOR_SPACE_DCIP3)) //Custom
                            {
                                Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                                if (Alririo_MCCS_API.Monitor_Set_Gamma(Alririo_MCCS_API.GAMMA_22_INDEX)) //Gamma 2.2
                                {
                                    Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                    if (Alririo_MCCS_API.Monitor_SET_Rgain(D63_RGAIN))
                                    {
                                        Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                        if (Alririo_MCCS_API.Monitor_SET_Ggain(D65_GGAIN)) //G is D65
                                        {
                                            Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                            if (Alririo_MCCS_API.Monitor_SET_Bgain(D63_BGAIN))
                                            {
                                                return 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return -1;
                    }
                    else if (targetProfile == Alririo_MCCS_API.VCP_DCIP3_D63_GAMMA26_MODE) //DCI-P3(D63, Gamma 2.6)
                    {
                        if (Alririo_MCCS_API.SetProfile(Alririo_MCCS_API.VCP_CALIBRATION1_MODE_0XE2) == 0)
                        {
                            Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                            if (Alririo_MCCS_API.Monitor_Set_ColorSpace(Alririo_MCCS_API.VCP_COLOR_SPACE_DCIP3)) //Custom
                            {
                                Thread.Sleep(SET_DISPLAY_MODE_LATENCY);

                                if (Alririo_MCCS_API.Monitor_Set_Gamma(Alririo_MCCS_API.GAMMA_26_INDEX)) //Gamma 2.6
                                {
                                    Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                    if (Alririo_MCCS_API.Monitor_SET_Rgain(D63_RGAIN))
                                    {
                                        Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                        if (Alririo_MCCS_API.Monitor_SET_Ggain(D65_GGAIN)) //G is D65
                                        {
                                            Thread.Sleep(SET_RGB_GAIN_LATENCY);
                                            if (Alririo_MCCS_API.Monitor_SET_Bgain(D63_BGAIN))
                                            {
                                                return 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        return -1;
                    }

                    // Modes without a custom chain, AdobeRGB among them on these models, are
                    // written directly by index.
                    return Alririo_MCCS_API.SetProfile(targetProfile);
                }
            }

            // Reached only when no MCCS session is open.
            return -1;
        }
    }
}
