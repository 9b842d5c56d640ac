/*
 * Wraps a native x64 monitor-control library through P/Invoke and adds managed helpers that
 * interpret its raw readings. Query_Support_Display_Mode turns the device's supported-mode bitmask
 * into a 20-bit mask of display-mode slots, or returns -1 when the query fails. The
 * Is*_Calibration_Mode checks read the color space first and, for the P3 checks, then the gamma
 * and the red, green and blue gains one at a time, pausing before each read. They report true only
 * when every value read matches a fixed target. The helpers are static and keep no state of their
 * own beyond the shared constants and the static target fields.
 */
using System;
using System.Runtime.InteropServices;



namespace ColorSyncLib
{
    /// <summary>
    /// The native entry points all share one DLL name and the Cdecl convention. No method in this
    /// class calls init_MCCS or FreePhysicalMonitor.
    /// </summary>
    public class Alririo_MCCS_API
    {
        /// <summary>
        /// Query_Support_Display_Mode returns CONCEPTD_COMMAND_ERROR_1 when the query fails. Its
        /// success value is a sum of non-negative powers of two, so a negative result always means
        /// failure.
        /// </summary>
        internal const long CONCEPTD_COMMAND_SUCCESS = (0);
        internal const long CONCEPTD_COMMAND_ERROR_1 = (-1);
        internal const long CONCEPTD_COMMAND_ERROR_2 = (-2);

        /// <summary>
        /// Mode numbers run from 0 to 18. The bit positions of the mask built by
        /// Query_Support_Display_Mode line up with these values; for example, bit 13 carries the
        /// same number as VCP_DARKROOM_MODE.
        /// </summary>
        public const UInt32 VCP_USER_MODE = (0);
        public const UInt32 VCP_STANDARD_MODE = (1);
        public const UInt32 VCP_ECO_MODE = (2);
        public const UInt32 VCP_GRAPHIC_MODE = (3);
        public const UInt32 VCP_MOVIE_MODE = (4);
        public const UInt32 VCP_GAME1_MODE = (5);
        public const UInt32 VCP_GAME2_MODE = (6);
        public const UInt32 VCP_GAME3_MODE = (7);
        public const UInt32 VCP_ADOBERGB_MODE = (8);
        public const UInt32 VCP_SRGB_MODE = (9);
        public const UInt32 VCP_REC709_MODE = (10);
        public const UInt32 VCP_HDR_MODE = (11);
        public const UInt32 VCP_READING_MODE = (12);
        public const UInt32 VCP_DARKROOM_MODE = (13);
        public const UInt32 VCP_DCIP3_D65_GAMMA22_MODE = (14);
        public const UInt32 VCP_CADCAM_MODE = (15);
        public const UInt32 VCP_DCIP3_D65_GAMMA26_MODE = (16);
        public const UInt32 VCP_DCIP3_D63_GAMMA22_MODE = (17);
        public const UInt32 VCP_DCIP3_D63_GAMMA26_MODE = (18);
        /// <summary>
        /// The _0XE2 pair reuses 16 and 17, the same numbers as VCP_DCIP3_D65_GAMMA26_MODE and
        /// VCP_DCIP3_D63_GAMMA22_MODE, so a bare value does not tell which set it belongs to. The
        /// other calibration pair continues at 19 and 20.
        /// </summary>
        internal const UInt32 VCP_CALIBRATION1_MODE_0XE2 = (16);
        internal const UInt32 VCP_CALIBRATION2_MODE_0XE2 = (17);
        internal const UInt32 VCP_CALIBRATION1_MODE = (19);
        internal const UInt32 VCP_CALIBRATION2_MODE = (20);

        /// <summary>
        /// These codes are compared against the current value from Monitor_GET_ColorSpace. The P3
        /// checks accept only VCP_COLOR_SPACE_DCIP3 (4).
        /// </summary>
        internal const UInt32 VCP_COLOR_SPACE_ADOBERGB = (0);
        internal const UInt32 VCP_COLOR_SPACE_SRGB = (1);
        internal const UInt32 VCP_COLOR_SPACE_DCIP3 = (4);
        internal const UInt32 VCP_COLOR_SPACE_GENERAL = (6);

        /// <summary>
        /// This is the length of profile_State and the number of bits summed into the result, so a
        /// successful Query_Support_Display_Mode value is always below 2^20.
        /// </summary>
        internal const int MAX_SUPPORT_DISPLYA_MODE = (20);

        /// <summary>
        /// Gamma indexes are compared against the current value from Monitor_GET_Gamma. They are
        /// static fields rather than constants, so any assignment to them elsewhere changes what
        /// the P3 checks accept.
        /// </summary>
        internal static UInt32 GAMMA_18_INDEX = (0);
        internal static UInt32 GAMMA_20_INDEX = (1);
        internal static UInt32 GAMMA_22_INDEX = (2);
        internal static UInt32 GAMMA_24_INDEX = (3);
        internal static UInt32 GAMMA_26_INDEX = (4);

        /// <summary>
        /// No method in this class reads these color temperature values.
        /// </summary>
        internal static UInt32 CT_WARM = (0);
        internal static UInt32 CT_NORMAL = (1);
        internal static UInt32 CT_COOL = (2);
        internal static UInt32 CT_BLUELIGHT = (3);
        internal static UInt32 CT_USER = (4);

        /// <summary>
        /// Milliseconds passed to Thread.Sleep before every read in the Is*_Calibration_Mode
        /// checks. A P3 check that reaches the blue gain sleeps five times, about 2.5 seconds on
        /// the calling thread.
        /// </summary>
        internal static int MCCS_QUERY_LATENCY = (500);

        /// <summary>
        /// Target gains for the D65 checks: all three channels must read exactly 50.
        /// </summary>
        internal static UInt32 D65_RGAIN = (50);
        internal static UInt32 D65_GGAIN = (50);
        internal static UInt32 D65_BGAIN = (50);

        /// <summary>
        /// Target gains for the D63 checks: red 46, green 50 and blue 42, matched exactly with no
        /// tolerance.
        /// </summary>
        internal static UInt32 D63_RGAIN = (46);
        internal static UInt32 D63_GGAIN = (50);
        internal static UInt32 D63_BGAIN = (42);

        /// <summary>
        /// Each bool import carries MarshalAs I1, which reads the native return as one byte;
        /// without it the marshaller would expect a four-byte Win32 BOOL. DeviceName is passed as a
        /// null-terminated UTF-16 string.
        /// </summary>
        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool init_MCCS(int monitor_index, [MarshalAs(UnmanagedType.LPWStr)]  string DeviceName, int IsClone, int clone_index);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreePhysicalMonitor();

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int64 GetSupportProfile();

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int64 GetCurrentProfile();

        /// <summary>
        /// Returns a raw Int64 from the native side, which this class does not interpret.
        /// </summary>
        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        internal static extern Int64 SetProfile(UInt32 colorProfile);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_Set_ColorSpace(UInt32 ColorSpace);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_Set_Calibration_Mode(UInt32 Calibration_Mode);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_Set_Gamma(UInt32 gamma_index);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_SET_Rgain(UInt32 Rgain);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_SET_Ggain(UInt32 Ggain);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_SET_Bgain(UInt32 Bgain);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_Set_ColorTemp(UInt32 colortemp_mode);

        //get functions
        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool Monitor_GET_ColorSpace(ref UInt32 Cur, ref UInt32 Max);

        /// <summary>
        /// The color space and gamma getters fill (Cur, Max), while the gain getters take (Min,
        /// Cur, Max), so Cur sits in a different argument position in the two groups.
        /// </summary>
        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Monitor_GET_Gamma(ref UInt32 Cur, ref UInt32 Max);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Monitor_GET_Rgain(ref UInt32 Min, ref UInt32 Cur, ref UInt32 Max);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Monitor_GET_Ggain(ref UInt32 Min, ref UInt32 Cur, ref UInt32 Max);

        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Monitor_GET_Bgain(ref UInt32 Min, ref UInt32 Cur, ref UInt32 Max);

        /// <summary>
        /// Fills Cur with the raw supported-mode bitmask that Query_Support_Display_Mode decodes;
        /// Max is filled but never used there.
        /// </summary>
        [DllImport("Monitor_MCCS_API_x64.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Monitor_Query_SupportDisplayMode(ref UInt32 Cur, ref UInt32 Max);

        /// <summary>
        /// Decodes the device's supported-mode bitmask into a 20-slot flag array and packs that
        /// array back into an Int64 where bit n is slot n. Slots 0, 1, 3, 4, 16, 17 and 18 are
        /// always set, slots 2, 5 and 19 are always clear, and the rest follow device bits. It
        /// returns -1 if the native query fails, and unlike the checks below it does not pause
        /// before querying.
        /// </summary>
        internal static Int64 Query_Support_Display_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = (0);
            // Used only for logging; it is replaced with the binary form of u32_Cur before it is
            // printed.
            string MyBinaryString = "000000000";


            if (Monitor_Query_SupportDisplayMode(ref u32_Cur, ref u32_Max))
            {
                MyBinaryString = Convert.ToString(u32_Cur, 2);
                // On every successful query, the raw mask is written to the console in decimal and
                // binary, followed by each slot's flag.
                Console.WriteLine(string.Format("Decode support Display Mode, Dec = {0} , Binary = {1}", u32_Cur, MyBinaryString));

                Int32 i = 0;
                Int32[] profile_State = new Int32[MAX_SUPPORT_DISPLYA_MODE];
                Int32 my_Test = 0;
                // Accumulates the packed result; Int64 leaves room well beyond the 20 bits it can
                // reach.
                Int64 return_value = 0;

                //0:not support , 1: support
                for (i = 0; i < MAX_SUPPORT_DISPLYA_MODE; i++)
                    profile_State[i] = (0);

                //build default
                profile_State[0] = (1);
                profile_State[1] = (1);
                profile_State[2] = (0);
                profile_State[3] = (1);
                profile_State[4] = (1);

                // Scans device bits 0 through 12. Bits 0 to 7 map in reverse to slots 13 down to
                // 6, bits 8 to 10 map to slot 19, bit 11 maps to slot 15 and bit 12 to slot 14.
                // Device bits 13 and above are ignored.
                for (i = 0; i < 13; i++)
                {

                    // Single-bit mask 2^i. For i below 13 it is at most 4096, so the Int32
                    // conversion cannot overflow.
                    my_Test = Convert.ToInt32(Math.Pow(2, i));

                    // True only when bit i is set in the device mask; for example, u32_Cur = 5
                    // (binary 101) passes for i = 0 and i = 2.
                    if ((u32_Cur & my_Test) == my_Test)
                    {

                        if (i == 0)
                            profile_State[13] = (1);
                        else if (i == 1)
                            profile_State[12] = (1);
                        else if (i == 2)
                            profile_State[11] = (1);
                        else if (i == 3)
                            profile_State[10] = (1);
                        else if (i == 4)
                            profile_State[9] = (1);
                        else if (i == 5)
                            profile_State[8] = (1);
                        else if (i == 6)
                            profile_State[7] = (1);
                        else if (i == 7)
                            profile_State[6] = (1);
                        else if (i == 8)
                            profile_State[19] = (1);
                        else if (i == 9)
                            profile_State[19] = (1);
                        else if (i == 10)
                            profile_State[19] = (1);
                        else if (i == 11)
                            profile_State[15] = (1);
                        else if (i == 12)
                            profile_State[14] = (1);
                    }
                }

                // Slots 16 to 18 are set whatever the device reported.
                profile_State[16] = (1);
                profile_State[17] = (1);
                profile_State[18] = (1);
                // Slot 19 is cleared after the scan, so device bits 8 to 10 have no effect on the
                // returned value.
                profile_State[19] = (0);

                for (i = 0; i < MAX_SUPPORT_DISPLYA_MODE; i++)
                {
                    // Adds 2^i for each flagged slot. For example, u32_Cur = 5 sets slots 13 and
                    // 11, so the total is 1+2+8+16 (slots 0, 1, 3, 4) + 2048 + 8192 + 65536 +
                    // 131072 + 262144 = 469019. With u32_Cur = 0 the result is 458779.
                    return_value += Convert.ToInt64(Math.Pow(2, i) * profile_State[i]);
                    Console.WriteLine(string.Format("index = {0} = {1}", i, profile_State[i]));
                }

                Console.WriteLine(string.Format("return_value = {0}", return_value));

                return return_value;
            }
            else
            {
                // Query failure is reported only through this -1 value; nothing is logged on this
                // path.
                return CONCEPTD_COMMAND_ERROR_1;
            }

        }

        /// <summary>
        /// Returns true when the current color space is the AdobeRGB code. Unlike the P3 checks, it
        /// looks at no gamma or gain value. A failed read yields false, the same as a mismatch.
        /// </summary>
        internal static bool IsAdobeRGB_ColorSpace_Calibration_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = 0;

            // Pauses MCCS_QUERY_LATENCY milliseconds before the read; the same pause comes before
            // every read in the checks below.
            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
            if (Monitor_GET_ColorSpace(ref u32_Cur, ref u32_Max) == true)
            {
                if (u32_Cur == VCP_COLOR_SPACE_ADOBERGB)
                    return true;
                else
                    return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks for the DCI-P3 color space with GAMMA_22_INDEX and the D65 gains. It reads color
        /// space, gamma, red, green and blue in that order, and the first failed read or mismatched
        /// value returns false.
        /// </summary>
        internal static bool IsP3D65_22_ColorSpace_Calibration_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = 0;
            UInt32 u32_Min = 0;
                        
            //Check Color Space
            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
            // u32_Cur is reused for every read below, so each comparison sees only the value from
            // the call just made.
            if (Monitor_GET_ColorSpace(ref u32_Cur, ref u32_Max) == true)
            {
                Console.WriteLine(string.Format("IsP3D65 Monitor_GET_ColorSpace = {0}", u32_Cur));
                if (u32_Cur == VCP_COLOR_SPACE_DCIP3)
                {
                    //if gamma = 2.2
                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                    // Max from this read overwrites the color space Max; neither value is compared
                    // anywhere.
                    if (Monitor_GET_Gamma(ref u32_Cur, ref u32_Max) == true)
                    {
                        Console.WriteLine(string.Format("IsP3D65 Monitor_GET_Gamma = {0}", u32_Cur));
                        if (u32_Cur == GAMMA_22_INDEX)
                        {
                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                            // Min and Max are filled but unused; only Cur is compared against the
                            // target gain.
                            if (Monitor_GET_Rgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                            {
                                if (u32_Cur == D65_RGAIN)
                                {
                                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                    if (Monitor_GET_Ggain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                    {
                                        if (u32_Cur == D65_GGAIN)
                                        {
                                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                            if (Monitor_GET_Bgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                            {
                                                if (u32_Cur == D65_BGAIN)
                                                {
                                                    // Reached only when all five reads succeeded and
                                                    // matched: color space 4, gamma index 2 and gains
                                                    // 50/50/50.
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }                  
            
            // Shared exit for every failed read and every mismatch.
            return false;
        }

        /// <summary>
        /// Same chain as IsP3D65_22_ColorSpace_Calibration_Mode but requires GAMMA_26_INDEX (4).
        /// The color space and D65 gain targets are unchanged, so the two methods differ only in
        /// the gamma comparison.
        /// </summary>
        internal static bool IsP3D65_26_ColorSpace_Calibration_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = 0;
            UInt32 u32_Min = 0;
            //Check Color Space
            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
            if (Monitor_GET_ColorSpace(ref u32_Cur, ref u32_Max) == true)
            {
                Console.WriteLine(string.Format("IsP3D65 Monitor_GET_ColorSpace = {0}", u32_Cur));
                if (u32_Cur == VCP_COLOR_SPACE_DCIP3)
                {
                    //if gamma = 2.6
                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                    if (Monitor_GET_Gamma(ref u32_Cur, ref u32_Max) == true)
                    {
                        Console.WriteLine(string.Format("IsP3D65 Monitor_GET_Gamma = {0}", u32_Cur));
                        // This is the only comparison that differs from
                        // IsP3D65_22_ColorSpace_Calibration_Mode.
                        if (u32_Cur == GAMMA_26_INDEX)
                        {
                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                            if (Monitor_GET_Rgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                            {
                                if (u32_Cur == D65_RGAIN)
                                {
                                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                    if (Monitor_GET_Ggain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                    {
                                        if (u32_Cur == D65_GGAIN)
                                        {
                                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                            if (Monitor_GET_Bgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                            {
                                                if (u32_Cur == D65_BGAIN)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same read order as the D65 checks but matches GAMMA_22_INDEX with the D63 gains
        /// 46/50/42. A device reading 50/50/50 fails here at the red gain.
        /// </summary>
        internal static bool IsP3DCI_22_ColorSpace_Calibration_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = 0;
            UInt32 u32_Min = 0;
            //Check Color Space
            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
            if (Monitor_GET_ColorSpace(ref u32_Cur, ref u32_Max) == true)
            {
                Console.WriteLine(string.Format("IsP3DCI Monitor_GET_ColorSpace = {0}", u32_Cur));
                if (u32_Cur == VCP_COLOR_SPACE_DCIP3)
                {
                    //if gamma = 2.2
                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                    if (Monitor_GET_Gamma(ref u32_Cur, ref u32_Max) == true)
                    {
                        Console.WriteLine(string.Format("IsP3DCI Monitor_GET_Gamma = {0}", u32_Cur));
                        if (u32_Cur == GAMMA_22_INDEX)
                        {
                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                            if (Monitor_GET_Rgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                            {
                                // First point where this chain departs from the D65 ones: red must
                                // read 46, not 50.
                                if (u32_Cur == D63_RGAIN)
                                {
                                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                    if (Monitor_GET_Ggain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                    {
                                        if (u32_Cur == D63_GGAIN)
                                        {
                                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                            if (Monitor_GET_Bgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                            {
                                                if (u32_Cur == D63_BGAIN)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Combines the gamma index 4 test with the D63 gains. Returning true needs all five reads
        /// to succeed, which means five 500 ms pauses.
        /// </summary>
        internal static bool IsP3DCI_26_ColorSpace_Calibration_Mode()
        {
            UInt32 u32_Max = 0;
            UInt32 u32_Cur = 0;
            UInt32 u32_Min = 0;
            //Check Color Space
            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
            if (Monitor_GET_ColorSpace(ref u32_Cur, ref u32_Max) == true)
            {
                Console.WriteLine(string.Format("IsP3DCI Monitor_GET_ColorSpace = {0}", u32_Cur));
                if (u32_Cur == VCP_COLOR_SPACE_DCIP3)
                {
                    //if gamma = 2.6
                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                    if (Monitor_GET_Gamma(ref u32_Cur, ref u32_Max) == true)
                    {
                        Console.WriteLine(string.Format("IsP3DCI Monitor_GET_Gamma = {0}", u32_Cur));
                        if (u32_Cur == GAMMA_26_INDEX)
                        {
                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                            if (Monitor_GET_Rgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                            {
                                if (u32_Cur == D63_RGAIN)
                                {
                                    System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                    if (Monitor_GET_Ggain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                    {
                                        if (u32_Cur == D63_GGAIN)
                                        {
                                            System.Threading.Thread.Sleep(MCCS_QUERY_LATENCY);
                                            if (Monitor_GET_Bgain(ref u32_Min, ref u32_Cur, ref u32_Max) == true)
                                            {
                                                if (u32_Cur == D63_BGAIN)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns false for any failed read or any mismatch; the caller cannot tell the two
            // apart.
            return false;
        }



    }
}
