/*
 * Defines a fixed catalogue of keyboard key codes, one static readonly instance per HID usage
 * value with a display name, and only the private constructor creates them. AllKeyCodes collects
 * every static KeyCode field by reflection on first read and caches that array. The picker lists
 * at the end filter the array by HidPageValue ranges, so they depend on every key field being
 * initialised before them. ToString passes each KeyName through an optional process-wide function
 * set by SetInternationalisationFunction, or returns the raw name when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZMouseConfig.SubTypes
{
    /// <summary>
    /// Equals is not overridden here and the constructor is private, so every code is one of the
    /// static instances below and compares by reference.
    /// </summary>
    public class KeyCode : IKeyCode
    {
        #region All Key Codes
        // Loosely following USB usage table section 10 appendix B
        // https://www.usb.org/sites/default/files/documents/hut1_12v2.pdf

        #region Letters
        public static readonly KeyCode A = new KeyCode(0x04, "Keyboard_a_and_A");
        /// <summary>
        /// Letters occupy 0x04 through 0x1D in alphabetical order, with A at 0x04. All 26 fall
        /// inside the 0x04–0x27 filter of LettersAndNumbersKeyCodes.
        /// </summary>
        public static readonly KeyCode B = new KeyCode(0x05, "Keyboard_b_and_B");
        public static readonly KeyCode C = new KeyCode(0x06, "Keyboard_c_and_C");
        public static readonly KeyCode D = new KeyCode(0x07, "Keyboard_d_and_D");
        public static readonly KeyCode E = new KeyCode(0x08, "Keyboard_e_and_E");
        public static readonly KeyCode F = new KeyCode(0x09, "Keyboard_f_and_F");
        public static readonly KeyCode G = new KeyCode(0x0A, "Keyboard_g_and_G");
        public static readonly KeyCode H = new KeyCode(0x0B, "Keyboard_h_and_H");
        public static readonly KeyCode I = new KeyCode(0x0C, "Keyboard_i_and_I");
        public static readonly KeyCode J = new KeyCode(0x0D, "Keyboard_j_and_J");
        public static readonly KeyCode K = new KeyCode(0x0E, "Keyboard_k_and_K");
        public static readonly KeyCode L = new KeyCode(0x0F, "Keyboard_l_and_L");
        public static readonly KeyCode M = new KeyCode(0x10, "Keyboard_m_and_M");
        public static readonly KeyCode N = new KeyCode(0x11, "Keyboard_n_and_N");
        public static readonly KeyCode O = new KeyCode(0x12, "Keyboard_o_and_O");
        public static readonly KeyCode P = new KeyCode(0x13, "Keyboard_p_and_P");
        public static readonly KeyCode Q = new KeyCode(0x14, "Keyboard_q_and_Q");
        public static readonly KeyCode R = new KeyCode(0x15, "Keyboard_r_and_R");
        public static readonly KeyCode S = new KeyCode(0x16, "Keyboard_s_and_S");
        public static readonly KeyCode T = new KeyCode(0x17, "Keyboard_t_and_T");
        public static readonly KeyCode U = new KeyCode(0x18, "Keyboard_u_and_U");
        public static readonly KeyCode V = new KeyCode(0x19, "Keyboard_v_and_V");
        public static readonly KeyCode W = new KeyCode(0x1A, "Keyboard_w_and_W");
        public static readonly KeyCode X = new KeyCode(0x1B, "Keyboard_x_and_X");
        public static readonly KeyCode Y = new KeyCode(0x1C, "Keyboard_y_and_Y");
        public static readonly KeyCode Z = new KeyCode(0x1D, "Keyboard_z_and_Z");
        #endregion


        #region Numbers - main keyboard
        /// <summary>
        /// Digits 1 to 9 sit at 0x1E–0x26 and 0 comes last at 0x27, so 0x27 closes the
        /// letters-and-numbers range.
        /// </summary>
        public static readonly KeyCode Keyboard1 = new KeyCode(0x1E, "Keyboard_1");
        public static readonly KeyCode Keyboard2 = new KeyCode(0x1F, "Keyboard_2");
        public static readonly KeyCode Keyboard3 = new KeyCode(0x20, "Keyboard_3");
        public static readonly KeyCode Keyboard4 = new KeyCode(0x21, "Keyboard_4");
        public static readonly KeyCode Keyboard5 = new KeyCode(0x22, "Keyboard_5");
        public static readonly KeyCode Keyboard6 = new KeyCode(0x23, "Keyboard_6");
        public static readonly KeyCode Keyboard7 = new KeyCode(0x24, "Keyboard_7");
        public static readonly KeyCode Keyboard8 = new KeyCode(0x25, "Keyboard_8");
        public static readonly KeyCode Keyboard9 = new KeyCode(0x26, "Keyboard_9");
        public static readonly KeyCode Keyboard0 = new KeyCode(0x27, "Keyboard_0");
        #endregion

        #region Hidden or unique keys
        /// <summary>
        /// Codes 0x28–0x2C form the first action block, which ModifiersAndActionsKeyCodes lists
        /// after the modifiers.
        /// </summary>
        public static readonly KeyCode Return = new KeyCode(0x28, "Keyboard_Return_Enter");
        public static readonly KeyCode ESCAPE = new KeyCode(0x29, "Keyboard_ESCAPE");
        /// <summary>
        /// DELETE carries 0x2A with the KeyName Keyboard_Backspace. DeleteForward at 0x4C is a
        /// different code.
        /// </summary>
        public static readonly KeyCode DELETE = new KeyCode(0x2A, "Keyboard_Backspace");
        public static readonly KeyCode Tab = new KeyCode(0x2B, "Keyboard_Tab");
        public static readonly KeyCode Spacebar = new KeyCode(0x2C, "Keyboard_Spacebar");
        #endregion

        #region Generally printable symbol keys
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode KeyboardMinus = new KeyCode(0x2D, "Keyboard_minus_and_underscore");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode KeyboardEquals = new KeyCode(0x2E, "Keyboard_equals_and_plus");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode OpenSquareBracket = new KeyCode(0x2F, "Keyboard_openSquareBracket_and_openCurlyBrace");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode CloseSquareBracket = new KeyCode(0x30, "Keyboard_closeSquareBracket_and_closeCurlyBrace");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode BackSlash = new KeyCode(0x31, "Keyboard_backSlash_and_pipe");
        /// <summary>
        /// Tilde holds 0x32, the only code in the 0x2D–0x38 symbol block that SymbolsKeyCodes
        /// excludes through its explicit != 0x32 test. That leaves 11 symbols.
        /// </summary>
        public static readonly KeyCode Tilde = new KeyCode(0x32, "Keyboard_Non-US_#_and_~");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode SemiColon = new KeyCode(0x33, "Keyboard_semiColon_and_colon");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode SingleQuote = new KeyCode(0x34, "Keyboard_singleQuote_and_doubleQuote");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode GraveAccent = new KeyCode(0x35, "Keyboard_Grave_Accent_and_Tilde");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode Comma = new KeyCode(0x36, "Keyboard_comma_and_lessThan");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode FullStop = new KeyCode(0x37, "Keyboard_fullStop_and_greaterThan");
        /// <summary> US keyboard only </summary>
        public static readonly KeyCode ForwardSlash = new KeyCode(0x38, "Keyboard_forwardSlash_and_questionMark");
        #endregion

        /// <summary>
        /// CapsLock at 0x39 lies between the symbol and function-key blocks and matches no picker
        /// filter, so only AllKeyCodes contains it.
        /// </summary>
        public static readonly KeyCode CapsLock = new KeyCode(0x39, "Keyboard_Caps_Lock");

        #region F1-F12
        /// <summary>
        /// F1–F12 sit at 0x3A–0x45, and FunctionKeyCodes joins this block with F13–F24 at
        /// 0x68–0x73.
        /// </summary>
        public static readonly KeyCode F1 = new KeyCode(0x3A, "Keyboard_F1");
        public static readonly KeyCode F2 = new KeyCode(0x3B, "Keyboard_F2");
        public static readonly KeyCode F3 = new KeyCode(0x3C, "Keyboard_F3");
        public static readonly KeyCode F4 = new KeyCode(0x3D, "Keyboard_F4");
        public static readonly KeyCode F5 = new KeyCode(0x3E, "Keyboard_F5");
        public static readonly KeyCode F6 = new KeyCode(0x3F, "Keyboard_F6");
        public static readonly KeyCode F7 = new KeyCode(0x40, "Keyboard_F7");
        public static readonly KeyCode F8 = new KeyCode(0x41, "Keyboard_F8");
        public static readonly KeyCode F9 = new KeyCode(0x42, "Keyboard_F9");
        public static readonly KeyCode F10 = new KeyCode(0x43, "Keyboard_F10");
        public static readonly KeyCode F11 = new KeyCode(0x44, "Keyboard_F11");
        public static readonly KeyCode F12 = new KeyCode(0x45, "Keyboard_F12");
        #endregion

        #region Modifier and action keys
        /// <summary>
        /// PrintScreen at 0x46 through UpArrow at 0x52 is the second action block of
        /// ModifiersAndActionsKeyCodes. All 13 codes in between are included, Insert and
        /// DeleteForward among them.
        /// </summary>
        public static readonly KeyCode PrintScreen = new KeyCode(0x46, "Keyboard_Print_Screen");
        public static readonly KeyCode ScrollLock = new KeyCode(0x47, "Keyboard_Scroll_Lock");
        public static readonly KeyCode Pause = new KeyCode(0x48, "Keyboard_Pause");
        /// <summary> Must be followed by 0x4C(Delete Forwad). </summary>
        public static readonly KeyCode Insert = new KeyCode(0x49, "Keyboard_Insert");
        public static readonly KeyCode Home = new KeyCode(0x4A, "Keyboard_Home");
        public static readonly KeyCode PageUp = new KeyCode(0x4B, "Keyboard_PageUp");
        /// <summary> Must be paired with Insert, Home, PageUp, PageDown, or End. </summary>
        public static readonly KeyCode DeleteForward = new KeyCode(0x4C, "Keyboard_Delete_Forward");
        public static readonly KeyCode End = new KeyCode(0x4D, "Keyboard_End");
        public static readonly KeyCode PageDown = new KeyCode(0x4E, "Keyboard_PageDown");
        public static readonly KeyCode RightArrow = new KeyCode(0x4F, "Keyboard_Right_Arrow");
        public static readonly KeyCode LeftArrow = new KeyCode(0x50, "Keyboard_Left_Arrow");
        public static readonly KeyCode DownArrow = new KeyCode(0x51, "Keyboard_Down_Arrow");
        public static readonly KeyCode UpArrow = new KeyCode(0x52, "Keyboard_Up_Arrow");
        #endregion

        #region Keypad
        /// <summary>
        /// KeypadKeyCodes takes 0x53 through 0x63, the 17 codes from KeypadNumLock to
        /// KeypadFullStop.
        /// </summary>
        public static readonly KeyCode KeypadNumLock = new KeyCode(0x53, "Keypad_Num_Lock_and_Clear");
        public static readonly KeyCode KeypadForwardSlash = new KeyCode(0x54, "Keypad_forwardSlash");
        public static readonly KeyCode KeypadAsterisk = new KeyCode(0x55, "Keypad_asterisk");
        public static readonly KeyCode KeypadMinus = new KeyCode(0x56, "Keypad_minus");
        public static readonly KeyCode KeypadPlus = new KeyCode(0x57, "Keypad_plus");
        public static readonly KeyCode KeypadENTER = new KeyCode(0x58, "Keypad_ENTER");
        public static readonly KeyCode Keypad1 = new KeyCode(0x59, "Keypad_1_and_End");
        public static readonly KeyCode Keypad2 = new KeyCode(0x5A, "Keypad_2_and_Down_Arrow");
        public static readonly KeyCode Keypad3 = new KeyCode(0x5B, "Keypad_3_and_PageDn");
        public static readonly KeyCode Keypad4 = new KeyCode(0x5C, "Keypad_4_and_Left_Arrow");
        public static readonly KeyCode Keypad5 = new KeyCode(0x5D, "Keypad_5");
        public static readonly KeyCode Keypad6 = new KeyCode(0x5E, "Keypad_6_and_Right_Arrow");
        public static readonly KeyCode Keypad7 = new KeyCode(0x5F, "Keypad_7_and_Home");
        public static readonly KeyCode Keypad8 = new KeyCode(0x60, "Keypad_8_and_Up_Arrow");
        public static readonly KeyCode Keypad9 = new KeyCode(0x61, "Keypad_9_and_PageUp");
        public static readonly KeyCode Keypad0 = new KeyCode(0x62, "Keypad_0_and_Insert");
        public static readonly KeyCode KeypadFullStop = new KeyCode(0x63, "Keypad_fullStop_and_Delete");
        /// <summary>
        /// 0x64–0x66 (NonUSBackSlash, Application, Power) sit in this region but fail both keypad
        /// tests, so no picker list shows them.
        /// </summary>
        public static readonly KeyCode NonUSBackSlash = new KeyCode(0x64, "Keyboard_Non-US_backSlash_and_pipe");
        public static readonly KeyCode Application = new KeyCode(0x65, "Keyboard_Application");
        public static readonly KeyCode Power = new KeyCode(0x66, "Keyboard_Power");
        /// <summary>
        /// KeypadEquals at 0x67 joins KeypadKeyCodes through its own equality test, which brings
        /// the keypad list to 18 entries.
        /// </summary>
        public static readonly KeyCode KeypadEquals = new KeyCode(0x67, "Keypad_equals");
        #endregion

        #region F13-F24
        /// <summary>
        /// F13–F24 continue at 0x68–0x73, the second range of the FunctionKeyCodes filter.
        /// </summary>
        public static readonly KeyCode F13 = new KeyCode(0x68, "Keyboard_F13");
        public static readonly KeyCode F14 = new KeyCode(0x69, "Keyboard_F14");
        public static readonly KeyCode F15 = new KeyCode(0x6A, "Keyboard_F15");
        public static readonly KeyCode F16 = new KeyCode(0x6B, "Keyboard_F16");
        public static readonly KeyCode F17 = new KeyCode(0x6C, "Keyboard_F17");
        public static readonly KeyCode F18 = new KeyCode(0x6D, "Keyboard_F18");
        public static readonly KeyCode F19 = new KeyCode(0x6E, "Keyboard_F19");
        public static readonly KeyCode F20 = new KeyCode(0x6F, "Keyboard_F20");
        public static readonly KeyCode F21 = new KeyCode(0x70, "Keyboard_F21");
        public static readonly KeyCode F22 = new KeyCode(0x71, "Keyboard_F22");
        public static readonly KeyCode F23 = new KeyCode(0x72, "Keyboard_F23");
        public static readonly KeyCode F24 = new KeyCode(0x73, "Keyboard_F24");
        #endregion

        /// <summary>
        /// From Execute at 0x74 through ExSel at 0xA4, the 49 codes run without gaps and fall
        /// outside every picker filter.
        /// </summary>
        public static readonly KeyCode Execute = new KeyCode(0x74, "Keyboard_Execute");
        public static readonly KeyCode Help = new KeyCode(0x75, "Keyboard_Help");
        public static readonly KeyCode Menu = new KeyCode(0x76, "Keyboard_Menu");
        public static readonly KeyCode Select = new KeyCode(0x77, "Keyboard_Select");
        public static readonly KeyCode Stop = new KeyCode(0x78, "Keyboard_Stop");
        public static readonly KeyCode Again = new KeyCode(0x79, "Keyboard_Again");
        public static readonly KeyCode Undo = new KeyCode(0x7A, "Keyboard_Undo");
        public static readonly KeyCode Cut = new KeyCode(0x7B, "Keyboard_Cut");
        public static readonly KeyCode Copy = new KeyCode(0x7C, "Keyboard_Copy");
        public static readonly KeyCode Paste = new KeyCode(0x7D, "Keyboard_Paste");
        public static readonly KeyCode Find = new KeyCode(0x7E, "Keyboard_Find");
        public static readonly KeyCode Mute = new KeyCode(0x7F, "Keyboard_Mute");
        /// <summary>
        /// These keyboard-page volume codes belong to this class and are separate from the
        /// MediaKeyCode type used by the media output action.
        /// </summary>
        public static readonly KeyCode VolumeUp = new KeyCode(0x80, "Keyboard_Volume_Up");
        public static readonly KeyCode VolumeDown = new KeyCode(0x81, "Keyboard_Volume_Down_");
        /// <summary>
        /// Locking variants 0x82–0x84 are distinct codes from CapsLock 0x39, KeypadNumLock 0x53 and
        /// ScrollLock 0x47.
        /// </summary>
        public static readonly KeyCode LockingCapsLock = new KeyCode(0x82, "Keyboard_Locking_Caps_Lock");
        public static readonly KeyCode LockingNumLock = new KeyCode(0x83, "Keyboard_Locking_Num_Lock");
        public static readonly KeyCode LockingScrollLock = new KeyCode(0x84, "_Keyboard_Locking_Scroll_Lock");
        public static readonly KeyCode KeypadComma = new KeyCode(0x85, "Keypad_Comma");
        /// <summary>
        /// KeypadEqualSign at 0x86 is a different code from KeypadEquals at 0x67, and only 0x67 is
        /// in KeypadKeyCodes.
        /// </summary>
        public static readonly KeyCode KeypadEqualSign = new KeyCode(0x86, "Keypad_Equal_Sign");
        public static readonly KeyCode International1 = new KeyCode(0x87, "Keyboard_International1");
        public static readonly KeyCode International2 = new KeyCode(0x88, "Keyboard_International2");
        public static readonly KeyCode International3 = new KeyCode(0x89, "Keyboard_International3");
        public static readonly KeyCode International4 = new KeyCode(0x8A, "Keyboard_International4");
        public static readonly KeyCode International5 = new KeyCode(0x8B, "Keyboard_International5");
        public static readonly KeyCode International6 = new KeyCode(0x8C, "Keyboard_International6");
        public static readonly KeyCode International7 = new KeyCode(0x8D, "Keyboard_International7");
        public static readonly KeyCode International8 = new KeyCode(0x8E, "Keyboard_International8");
        public static readonly KeyCode International9 = new KeyCode(0x8F, "Keyboard_International9");
        public static readonly KeyCode LANG1 = new KeyCode(0x90, "Keyboard_LANG1");
        public static readonly KeyCode LANG2 = new KeyCode(0x91, "Keyboard_LANG2");
        public static readonly KeyCode LANG3 = new KeyCode(0x92, "Keyboard_LANG3");
        public static readonly KeyCode LANG4 = new KeyCode(0x93, "Keyboard_LANG4");
        public static readonly KeyCode LANG5 = new KeyCode(0x94, "Keyboard_LANG5");
        public static readonly KeyCode LANG6 = new KeyCode(0x95, "Keyboard_LANG6");
        public static readonly KeyCode LANG7 = new KeyCode(0x96, "Keyboard_LANG7");
        public static readonly KeyCode LANG8 = new KeyCode(0x97, "Keyboard_LANG8");
        public static readonly KeyCode LANG9 = new KeyCode(0x98, "Keyboard_LANG9");
        public static readonly KeyCode AlternateErase = new KeyCode(0x99, "Keyboard_Alternate_Erase");
        public static readonly KeyCode SysReqAttention = new KeyCode(0x9A, "Keyboard_SysReq/Attention");
        public static readonly KeyCode Cancel = new KeyCode(0x9B, "Keyboard_Cancel");
        public static readonly KeyCode Clear = new KeyCode(0x9C, "Keyboard_Clear");
        public static readonly KeyCode Prior = new KeyCode(0x9D, "Keyboard_Prior");
        /// <summary>
        /// ReturnKey (0x9E) is a separate code from Return (0x28), and the picker lists include
        /// only 0x28.
        /// </summary>
        public static readonly KeyCode ReturnKey = new KeyCode(0x9E, "Keyboard_Return");
        public static readonly KeyCode Separator = new KeyCode(0x9F, "Keyboard_Separator");
        public static readonly KeyCode Out = new KeyCode(0xA0, "Keyboard_Out");
        public static readonly KeyCode Oper = new KeyCode(0xA1, "Keyboard_Oper");
        public static readonly KeyCode ClearAgain = new KeyCode(0xA2, "Keyboard_Clear/Again");
        public static readonly KeyCode CrSelProps = new KeyCode(0xA3, "Keyboard_CrSel/Props_");
        public static readonly KeyCode ExSel = new KeyCode(0xA4, "Keyboard_ExSel_");


        /// <summary>
        /// Values jump from 0xA4 to 0xB0 here. Nothing in between is defined, so AllKeyCodes has no
        /// entry in that gap.
        /// </summary>
        public static readonly KeyCode Keypad00 = new KeyCode(0xB0, "Keypad_00");
        public static readonly KeyCode Keypad000 = new KeyCode(0xB1, "Keypad_000");
        public static readonly KeyCode ThousandsSeparator = new KeyCode(0xB2, "Thousands_Separator");
        public static readonly KeyCode DecimalSeparator = new KeyCode(0xB3, "Decimal_Separator");
        public static readonly KeyCode CurrencyUnit = new KeyCode(0xB4, "Currency_Unit");
        public static readonly KeyCode CurrencySubunit = new KeyCode(0xB5, "Currency_Sub-unit");
        /// <summary>
        /// Several KeyName values here contain symbol characters such as parentheses and braces.
        /// They are plain strings and reach the internationalisation function unchanged.
        /// </summary>
        public static readonly KeyCode KeypadOpenParenthesis = new KeyCode(0xB6, "Keypad_(");
        public static readonly KeyCode KeypadCloseParenthesis = new KeyCode(0xB7, "Keypad_)");
        public static readonly KeyCode KeypadOpenCurlyBracket = new KeyCode(0xB8, "Keypad_{");
        public static readonly KeyCode KeypadCloseCurlyBracket = new KeyCode(0xB9, "Keypad_}");
        public static readonly KeyCode KeypadTab = new KeyCode(0xBA, "Keypad_Tab");
        public static readonly KeyCode KeypadBackspace = new KeyCode(0xBB, "Keypad_Backspace");
        public static readonly KeyCode KeypadA = new KeyCode(0xBC, "Keypad_A");
        public static readonly KeyCode KeypadB = new KeyCode(0xBD, "Keypad_B");
        public static readonly KeyCode KeypadC = new KeyCode(0xBE, "Keypad_C");
        public static readonly KeyCode KeypadD = new KeyCode(0xBF, "Keypad_D");
        public static readonly KeyCode KeypadE = new KeyCode(0xC0, "Keypad_E");
        public static readonly KeyCode KeypadF = new KeyCode(0xC1, "Keypad_F");
        public static readonly KeyCode KeypadXOR = new KeyCode(0xC2, "Keypad_XOR");
        public static readonly KeyCode KeypadCaret = new KeyCode(0xC3, "Keypad_^");
        public static readonly KeyCode KeypadPercent = new KeyCode(0xC4, "Keypad_%");
        public static readonly KeyCode KeypadLessThan = new KeyCode(0xC5, "Keypad_<");
        public static readonly KeyCode KeypadGreaterThan = new KeyCode(0xC6, "Keypad_>");
        public static readonly KeyCode KeypadAmpersand = new KeyCode(0xC7, "Keypad_&");
        public static readonly KeyCode KeypadDoubleAmpersand = new KeyCode(0xC8, "Keypad_&&");
        public static readonly KeyCode KeypadPipe = new KeyCode(0xC9, "Keypad_|");
        public static readonly KeyCode KeypadDoublePipe = new KeyCode(0xCA, "Keypad_||");
        public static readonly KeyCode KeypadColon = new KeyCode(0xCB, "Keypad_:");
        public static readonly KeyCode KeypadHash = new KeyCode(0xCC, "Keypad_#");
        public static readonly KeyCode KeypadSpace = new KeyCode(0xCD, "Keypad_Space");
        public static readonly KeyCode KeypadAt = new KeyCode(0xCE, "Keypad_@");
        public static readonly KeyCode KeypadExclamation = new KeyCode(0xCF, "Keypad_!");
        public static readonly KeyCode KeypadMemoryStore = new KeyCode(0xD0, "Keypad_Memory_Store");
        public static readonly KeyCode KeypadMemoryRecall = new KeyCode(0xD1, "Keypad_Memory_Recall");
        public static readonly KeyCode KeypadMemoryClear = new KeyCode(0xD2, "Keypad_Memory_Clear");
        public static readonly KeyCode KeypadMemoryAdd = new KeyCode(0xD3, "Keypad_Memory_Add");
        public static readonly KeyCode KeypadMemorySubtract = new KeyCode(0xD4, "Keypad_Memory_Subtract");
        public static readonly KeyCode KeypadMemoryMultiply = new KeyCode(0xD5, "Keypad_Memory_Multiply");
        public static readonly KeyCode KeypadMemoryDivide = new KeyCode(0xD6, "Keypad_Memory_Divide");
        public static readonly KeyCode KeypadPlusMinus = new KeyCode(0xD7, "Keypad_+/-");
        public static readonly KeyCode KeypadClear = new KeyCode(0xD8, "Keypad_Clear");
        public static readonly KeyCode KeypadClearEntry = new KeyCode(0xD9, "Keypad_Clear_Entry");
        public static readonly KeyCode KeypadBinary = new KeyCode(0xDA, "Keypad_Binary");
        public static readonly KeyCode KeypadOctal = new KeyCode(0xDB, "Keypad_Octal");
        /// <summary>
        /// KeypadDecimal at 0xDC is the last code before the modifiers, and 0xDD–0xDF are not
        /// defined.
        /// </summary>
        public static readonly KeyCode KeypadDecimal = new KeyCode(0xDC, "Keypad_Decimal");



        #region Modifiers
        /// <summary>
        /// The modifiers 0xE0–0xE7 cover left and right Control, Shift, Alt and Gui, and
        /// ModifiersAndActionsKeyCodes lists these eight first.
        /// </summary>
        public static readonly KeyCode KeyboardLeftControl = new KeyCode(0xE0, "Keyboard_Left_Control");
        public static readonly KeyCode KeyboardLeftShift = new KeyCode(0xE1, "Keyboard_Left_Shift");
        public static readonly KeyCode KeyboardLeftAlt = new KeyCode(0xE2, "Keyboard_Left_Alt");
        public static readonly KeyCode KeyboardLeftGui = new KeyCode(0xE3, "Keyboard_Left_Gui");
        public static readonly KeyCode KeyboardRightControl = new KeyCode(0xE4, "Keyboard_Right_Control");
        public static readonly KeyCode KeyboardRightShift = new KeyCode(0xE5, "Keyboard_Right_Shift");
        public static readonly KeyCode KeyboardRightAlt = new KeyCode(0xE6, "Keyboard_Right_Alt");
        public static readonly KeyCode KeyboardRightGui = new KeyCode(0xE7, "Keyboard_Right_Gui");
        #endregion

        #endregion

        #region Internationalisation        
        /// <summary>
        /// Sets one function shared by every KeyCode's ToString. A later call replaces it, and
        /// passing null makes ToString return the plain KeyName again.
        /// </summary>
        public static void SetInternationalisationFunction(Func<string, string> function)
        {
            _internationalisedStringFunction = function;
        }
        /// <summary>
        /// Because it is static, the function is global rather than per instance, and it stays null
        /// until SetInternationalisationFunction is called.
        /// </summary>
        private static Func<string, string> _internationalisedStringFunction;

        /// <summary>
        /// The function receives KeyName, for example Keyboard_a_and_A, and its return value is
        /// used as is. A function that returns null therefore makes ToString return null.
        /// </summary>
        public override string ToString()
        {
            if (null != _internationalisedStringFunction)
            {
                // The function runs on every call with no per-key caching, so a changed
                // translation appears on the next ToString.
                return _internationalisedStringFunction.Invoke(KeyName);
            }
            else
            {
                return KeyName;
            }
        }
        #endregion

        #region Instance methods
        /// <summary>
        /// Takes a byte, so every code fits in 0x00–0xFF even though HidPageValue is stored as a
        /// ushort. Only the static fields above call it.
        /// </summary>
        private KeyCode(byte code, string name)
        {
            HidPageValue = code;
            KeyName = name;
        }

        /// <summary>
        /// HID usage value that the picker filters below compare against, widened from the
        /// constructor's byte to ushort.
        /// </summary>
        public ushort HidPageValue { get; }

        /// <summary>
        /// Untranslated name, used as the key passed to the internationalisation function.
        /// </summary>
        public string KeyName { get; }
        #endregion


        #region Static properties
        /// <summary>
        /// Cache for AllKeyCodes, null until the first read fills it.
        /// </summary>
        private static KeyCode[] _allKeyCodes;
        /// <summary>
        /// Reflection-built array of the 214 static KeyCode fields. The result is not sorted, and
        /// after the first read the same array instance goes to every caller.
        /// </summary>
        public static KeyCode[] AllKeyCodes
        {
            get
            {
                // Reading the field once into a local means the null test and the return use the
                // same reference even if another thread sets the cache in between. Two threads may
                // each build an array, and whichever is stored last is kept.
                var allKeyCodes = _allKeyCodes;

                if (allKeyCodes == null)
                {
                    // The FieldType test keeps only fields declared exactly as KeyCode, so the
                    // KeyCode[] cache, the Func field and the List<IKeyCode> lists are skipped.
                    // GetValue(null) reads each static field's current value.
                    allKeyCodes = typeof(KeyCode)
                    .GetRuntimeFields()
                    .Where(fi => fi.IsStatic && fi.FieldType == typeof(KeyCode))
                    .Select(fi => (KeyCode)fi.GetValue(null))
                    .ToArray();

                    // Stored without locking. Once it is set, later reads skip reflection and
                    // return this array.
                    _allKeyCodes = allKeyCodes;
                }
                return allKeyCodes;
            }
        }

        #endregion

        #region static pre-sorted lists for readability in UI pickers
        /// <summary>
        /// Starts empty. Unlike the lists below, its initialiser does not fill it from AllKeyCodes.
        /// </summary>
        public static List<IKeyCode> TextStringKeyCodeSource = new List<IKeyCode>();
        /// <summary>
        /// Static initialisers run in declaration order, so this first call to AllKeyCodes happens
        /// after every key field above is set. Moving these lists above the key fields would put
        /// nulls in them. The range 0x04–0x27 gives 26 letters plus 10 digits, 36 entries.
        /// </summary>
        public static List<IKeyCode> LettersAndNumbersKeyCodes = new List<IKeyCode>(AllKeyCodes.Where(k => 0x04 <= k.HidPageValue && k.HidPageValue <= 0x27).ToList());
        /// <summary>
        /// 0x2D–0x38 holds 12 codes, and excluding 0x32 leaves 11. Each new List copies the
        /// filtered items, so changing a list leaves AllKeyCodes untouched.
        /// </summary>
        public static List<IKeyCode> SymbolsKeyCodes = new List<IKeyCode>(AllKeyCodes.Where(k => 0x2D <= k.HidPageValue && k.HidPageValue <= 0x38 && k.HidPageValue != 0x32).ToList());
        /// <summary>
        /// Concat puts the eight modifiers (0xE0–0xE7) ahead of the action keys whatever order
        /// reflection returns. The actions are 0x28–0x2C and 0x46–0x52, 5 plus 13, giving 26
        /// entries in all.
        /// </summary>
        public static List<IKeyCode> ModifiersAndActionsKeyCodes = new List<IKeyCode>(AllKeyCodes.Where(k => 0xE0 <= k.HidPageValue && k.HidPageValue <= 0xE7)
            .Concat(AllKeyCodes.Where(k => (0x28 <= k.HidPageValue && k.HidPageValue <= 0x2C) || (0x46 <= k.HidPageValue && k.HidPageValue <= 0x52))).ToList());
        /// <summary>
        /// Without parentheses this still reads as two ranges, because &amp;&amp; binds tighter
        /// than ||: 0x3A–0x45 or 0x68–0x73, 24 function keys.
        /// </summary>
        public static List<IKeyCode> FunctionKeyCodes = new List<IKeyCode>(AllKeyCodes.Where(k => 0x3A <= k.HidPageValue && k.HidPageValue <= 0x45 || 0x68 <= k.HidPageValue && k.HidPageValue <= 0x73).ToList());
        /// <summary>
        /// Range 0x53–0x63 plus the single value 0x67. A code such as 0x65 (Application) fails both
        /// tests and is left out.
        /// </summary>
        public static List<IKeyCode> KeypadKeyCodes = new List<IKeyCode>(AllKeyCodes.Where(k => (0x53 <= k.HidPageValue && k.HidPageValue <= 0x63) || k.HidPageValue == 0x67).ToList()); 
        #endregion
    }
}
