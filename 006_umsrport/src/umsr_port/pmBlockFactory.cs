/*
 * Maps block function codes to pmBlock subclasses, catalogue entries and icons, and holds the
 * address layout of the block configuration area. The two GetBlock overloads build a block either
 * from a stored record, whose first byte is the function code, or as an empty block for an id.
 * GetBlockOption and GetBlockSymbol supply the resource-based titles, descriptions and icons for
 * every function and subfunction. The static fields set the layout: 20-byte real-IO records, then
 * 12-byte internal records, then fixed start addresses for further parameter areas, and
 * GetConfigAddresFromId computes a record's offset from those same fields. The four switch or list
 * based members are keyed on the same BLOCK_FUNCTION members, so a new member needs an entry in
 * each, or it silently falls to the default branches.
 */
using System;
using System.Collections.Generic;
using umsr_port.pm;
using System.Windows;
using System.Windows.Media.Imaging;

namespace umsr_port
{
    /// <summary>
    /// Every member is static, so nothing is gained by creating an instance. Apart from the two
    /// port lookups, which return string literals, each method creates new objects on every call:
    /// new blocks, a new option list or a new BitmapImage. Callers can therefore change a result
    /// without affecting later calls. The only shared state is the set of public static fields
    /// below, which are writable rather than const or readonly.
    /// </summary>
    public class pmBlockFactory
    {
        /// <summary>
        /// Value selector (ChSel) bands: below 100 a float value, 100..199 a code value (uint32),
        /// 200..204 a digital value (byte).
        /// </summary>
        public enum BLOCK_IO_SELECTION : byte
        {
            /// <summary>
            /// Only one value per band has a name. A selector such as 42 lies in the float band but
            /// equals none of these members, so testing a selector with == against a member only
            /// catches that single value, not the whole band.
            /// </summary>
            BLOCK_IO_ANALOG_VALUE = 0,
            BLOCK_IO_CODE_VALUE = 100,
            BLOCK_IO_DIGITAL = 201,
        }

        /// <summary>
        /// Within this class only the BEGIN_EXT_PARAMETER_ADDR initializer reads this value, and it
        /// reads it once, when the type initializes. Assigning a new value later does not move that
        /// address. Together with MAX_UMSR_REALIOBLOCK_COUNT it gives ids 0..49 as real-IO records
        /// and ids 50..249 as internal records.
        /// </summary>
        public static byte MAX_UMSRBLOCK_COUNT = 250;
        /// <summary>
        /// This is the split point between the two record sizes. GetConfigAddresFromId reads it on
        /// every call, while BEGIN_EXT_PARAMETER_ADDR keeps the value it had at type
        /// initialization. Changing it at run time would therefore make the record offsets and the
        /// start of the extended area disagree.
        /// </summary>
        public static byte MAX_UMSR_REALIOBLOCK_COUNT = 50;

        /// <summary>
        /// Bytes per real-IO record. The 50 real-IO records take 50 * 20 = 1000 bytes, so the first
        /// internal record, id 50, starts at offset 1000.
        /// </summary>
        public static byte UMSR_REALIOBLOCK_CONFIGSIZE = 20;
        /// <summary>
        /// Bytes per internal record. Id 51 starts at 1000 + 1 * 12 = 1012, and id 249, the last
        /// one below MAX_UMSRBLOCK_COUNT, starts at 1000 + 199 * 12 = 3388 and ends at 3400.
        /// </summary>
        public static byte UMSR_INTERNBLOCK_CONFIGSIZE = 12;

        /// <summary>
        /// The extended parameter area starts right after the last block record: 50 * 20 + (250 -
        /// 50) * 12 = 1000 + 2400 = 3400.
        /// </summary>
        public static UInt16 BEGIN_EXT_PARAMETER_ADDR = (UInt16)(MAX_UMSR_REALIOBLOCK_COUNT * UMSR_REALIOBLOCK_CONFIGSIZE +
                    (MAX_UMSRBLOCK_COUNT - MAX_UMSR_REALIOBLOCK_COUNT) * UMSR_INTERNBLOCK_CONFIGSIZE);

        /// <summary>
        /// Neither value is tied to BEGIN_EXT_PARAMETER_ADDR here. If the extended area holds
        /// EXT_PARAMETER_count items of EXT_PARAMETER_SIZE bytes each, it spans 3400 up to 3400 +
        /// 20 * 50 = 4400, which ends before SYSTEM_PARAMETER_Addr at 4500.
        /// </summary>
        public static UInt16 EXT_PARAMETER_SIZE = 50;
        public static UInt16 EXT_PARAMETER_count = 20;

        /// <summary>
        /// These start addresses are fixed numbers and are not derived from the record layout.
        /// Keeping the areas from overlapping when block counts or record sizes change is left to
        /// whoever edits these values. Gaps between them: 4500 to 5000 and 5000 to 5500 are 500
        /// each, 5500 to 7500 is 2000, and 7500 to 7600 is 100.
        /// </summary>
        public static UInt16 SYSTEM_PARAMETER_Addr = 4500;
        public static UInt16 STATE_PARAMETER_Addr = 5000;
        public static UInt16 IFTTT_PARAMETER_Addr = 5500;
        public static UInt16 LOG_PARAMETER_Addr = 7500;
        /// <summary>
        /// This is the last of the UInt16 addresses; all of them stay well below 65535.
        /// </summary>
        public static UInt16 ERROR_PARAMETER_Addr = 7600;

        /// <summary>
        /// Both meta addresses below are whole multiples of this length: 63750 = 255 * 250 and
        /// 71750 = 287 * 250. The 8000 between them equals 32 * 250.
        /// </summary>
        public static UInt16 META_PARAMETER_PART_LEN = 250;
        /// <summary>
        /// These addresses are UInt32 because 71750 exceeds 65535, the UInt16 maximum. The value
        /// 63750 would still fit in a UInt16.
        /// </summary>
        public static UInt32 ERROR_META_PARAMETER_Addr = 63750;
        public static UInt32 STATE_META_PARAMETER_Addr = 71750;


        /// <summary>
        /// Rebuilds a block from a stored record. The whole array, including the function code at
        /// index 0, is passed unchanged to the chosen constructor together with sys and id. The
        /// method returns null only for a null or empty array, so callers must check for null. Any
        /// array with at least one byte produces some block, because codes without a case reach the
        /// default branch.
        /// </summary>
        public static pmBlock GetBlock(pmSystem sys, byte  id , byte[] ba)
        {
            // Both guards run before ba[0] is read, which would throw IndexOutOfRangeException on
            // an empty array. Null and empty input therefore give the same null result instead of
            // an exception.
            if (ba == null)
                return null;
            if (ba.Length == 0)
                return null;
            // The first byte is cast to BLOCK_FUNCTION without any check. C# lets an enum hold any
            // value of its underlying type, so a code that no member equals does not throw; it
            // simply matches no case.
            switch ((BLOCK_FUNCTION)(ba[0]))
            {
                // Each case pairs one BLOCK_FUNCTION member with one subclass. Only byte 0 is
                // examined here, so all the subfunction entries that GetBlockOption lists for one
                // function produce the same class. For example, the three frequency-output choices
                // all come back as pmBlock_Frequenz_Out.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN:
                    return new pmBlock_Analog_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT:
                    return new pmBlock_Analog_Out(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT:
                    return new pmBlock_Frequenz_Out(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN:
                    return new pmBlock_PWM_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT:
                    return new pmBlock_PWM_Out(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN:
                    return new pmBlock_Counter_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN:
                    return new pmBlock_Digital_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT:
                    return new pmBlock_Digital_Out(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN:
                    return new pmBlock_S0_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN:
                    return new pmBlock_S0_Reset_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN:
                    return new pmBlock_Energy_Reset_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN:
                    return new pmBlock_ATM90_In(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER:
                    return new pmBlock_PID_Regler(sys, id, ba);
                // All twelve digital basic-function choices of GetBlockOption, from AND to low
                // level, arrive here with the same first byte and so produce
                // pmBlock_digitale_Grundfunktion. The subfunction byte is not looked at by this
                // method.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION:
                    return new pmBlock_digitale_Grundfunktion(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN:
                    return new pmBlock_digitale_Sonderfunktionen(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION:
                    return new pmBlock_numerische_Funktion(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER:
                    return new pmBlock_bool_Merker(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER:
                    return new pmBlock_num_Merker(sys, id, ba);
                // The explicit no-function code uses the three-argument constructor, so the block
                // receives sys and the record. The default branch below handles other codes
                // differently.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION:
                    return new pmBlock_Keine_Funktion(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG:
                    return new pmBlock_Spannungsversorgung(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION:
                    return new pmBlock_Systemfunktion(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM:
                    return new pmBlock_Alarm(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPI:
                    return new pmBlock_SPI(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN:
                    return new pmBlock_numerische_Sonderfunktionen(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE:
                    return new pmBlock_Remote(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STATE:
                    return new pmBlock_State(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM:
                    return new pmBlock_plusMETER_System(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_RFID:
                    return new pmBlock_RFID(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE:
                    return new pmBlock_Scope(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI:
                    return new pmBlock_exSPI(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE:
                    return new pmBlock_Thermocouple(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION:
                    return new pmBlock_BlockOption(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER:
                    return new pmBlock_Encoder(sys, id, ba);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER:
                    return new pmBlock_Stepper(sys, id, ba);
                // Unknown codes get a no-function block through the two-argument constructor, so
                // the pmSystem reference is not passed on, unlike the explicit KEINE_FUNKTION case
                // above. A record with an unrecognised first byte is therefore not rejected; it
                // becomes a no-function block.
                default:
                    return new pmBlock_Keine_Funktion(id, ba);
            }
        }

        /// <summary>
        /// Creates a block of function fc for id through each subclass's single-argument
        /// constructor, with no record bytes and no pmSystem reference. This contrasts with the
        /// overload above, which rebuilds a block from stored bytes. The case list mirrors that
        /// overload one for one, so a new BLOCK_FUNCTION member needs a case in both; otherwise
        /// this overload returns a no-function block for it without any error.
        /// </summary>
        public static pmBlock GetBlock(byte id, BLOCK_FUNCTION fc)
        {            
            // Unlike the byte-array overload, this method never returns null. Every input,
            // including an fc value outside the named members, yields an object.
            switch (fc)
            {
                // The cases appear in the same order as in the other overload; only the
                // constructor arguments differ, which makes it easy to compare the two lists side
                // by side.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN:
                    return new pmBlock_Analog_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT:
                    return new pmBlock_Analog_Out(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT:
                    return new pmBlock_Frequenz_Out(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN:
                    return new pmBlock_PWM_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT:
                    return new pmBlock_PWM_Out(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN:
                    return new pmBlock_Counter_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN:
                    return new pmBlock_Digital_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT:
                    return new pmBlock_Digital_Out(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN:
                    return new pmBlock_S0_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN:
                    return new pmBlock_S0_Reset_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN:
                    return new pmBlock_Energy_Reset_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN:
                    return new pmBlock_ATM90_In(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER:
                    return new pmBlock_PID_Regler(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION:
                    return new pmBlock_digitale_Grundfunktion(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN:
                    return new pmBlock_digitale_Sonderfunktionen(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION:
                    return new pmBlock_numerische_Funktion(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER:
                    return new pmBlock_bool_Merker(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER:
                    return new pmBlock_num_Merker(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION:
                    return new pmBlock_Keine_Funktion(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG:
                    return new pmBlock_Spannungsversorgung(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION:
                    return new pmBlock_Systemfunktion(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM:
                    return new pmBlock_Alarm(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPI:
                    return new pmBlock_SPI(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN:
                    return new pmBlock_numerische_Sonderfunktionen(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE:
                    return new pmBlock_Remote(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STATE:
                    return new pmBlock_State(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM:
                    return new pmBlock_plusMETER_System(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_RFID:
                    return new pmBlock_RFID(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE:
                    return new pmBlock_Scope(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI:
                    return new pmBlock_exSPI(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE:
                    return new pmBlock_Thermocouple(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION:
                    return new pmBlock_BlockOption(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER:
                    return new pmBlock_Encoder(id);
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER:
                    return new pmBlock_Stepper(id);
                // Here the default branch and the explicit KEINE_FUNKTION case call the same
                // constructor. The result for an unknown fc therefore cannot be told apart from a
                // deliberate no-function request.
                default:
                    return new pmBlock_Keine_Funktion(id);
            }
        }

        /// <summary>
        /// Maps a pin index 0..47 to a label made of a port letter and pin number. Any other index
        /// returns an empty string, never null. The table is not a formula: indices 0..26 follow
        /// port and pin order through PORTA 1..7, PORTB 1..7, PORTC 0..7 and PORTD 0..4, but from
        /// index 27 the ports jump between K, H, F, J and K. A label can therefore only be found by
        /// looking it up, not computed.
        /// </summary>
        public static string GetuCPort(byte id)
        {            
            switch (id)
            {
                // Ports A and B start at pin 1 rather than pin 0, so index 0 is PORTA 1 and index
                // 7 is PORTB 1. Each of these two ports contributes seven labels.
                case 0:
                    return "PORTA 1";
                case 1:
                    return "PORTA 2";
                case 2:
                    return "PORTA 3";
                case 3:
                    return "PORTA 4";
                case 4:
                    return "PORTA 5";
                case 5:
                    return "PORTA 6";                
                case 6:
                    return "PORTA 7";
                case 7:
                    return "PORTB 1";
                case 8:
                    return "PORTB 2";
                case 9:
                    return "PORTB 3";
                case 10:
                    return "PORTB 4";
                case 11:
                    return "PORTB 5";
                case 12:
                    return "PORTB 6";
                case 13:
                    return "PORTB 7";
                // Port C is the first port to include pin 0 and the only one of A to D with all
                // eight pins, at indices 14..21. Port D then covers only pins 0..4, at indices
                // 22..26.
                case 14:
                    return "PORTC 0";
                case 15:
                    return "PORTC 1";
                case 16:
                    return "PORTC 2";
                case 17:
                    return "PORTC 3";
                case 18:
                    return "PORTC 4";
                case 19:
                    return "PORTC 5";
                case 20:
                    return "PORTC 6";
                case 21:
                    return "PORTC 7";
                case 22:
                    return "PORTD 0";
                case 23:
                    return "PORTD 1";
                case 24:
                    return "PORTD 2";
                case 25:
                    return "PORTD 3";
                case 26:
                    return "PORTD 4";
                // From here the order leaves port and pin sequence: K5, H5, H4, then F7 down to
                // F4, then F1 and F0. So index 30 is PORTF 7 and index 35 is PORTF 0, with pins F2
                // and F3 absent from the table.
                case 27:
                    return "PORTK 5";
                case 28:
                    return "PORTH 5";
                case 29:
                    return "PORTH 4";
                case 30:
                    return "PORTF 7";
                case 31:
                    return "PORTF 6";
                case 32:
                    return "PORTF 5";
                case 33:
                    return "PORTF 4";
                case 34:
                    return "PORTF 1";
                case 35:
                    return "PORTF 0";
                // Port J fills indices 36..43 with pins 0..7, and port K pins 0..3 follow at
                // 44..47. PORTK 5 occurs only at index 27, so all 48 labels are distinct and a
                // label maps back to exactly one index.
                case 36:
                    return "PORTJ 0";
                case 37:
                    return "PORTJ 1";
                case 38:
                    return "PORTJ 2";
                case 39:
                    return "PORTJ 3";
                case 40:
                    return "PORTJ 4";
                case 41:
                    return "PORTJ 5";
                case 42:
                    return "PORTJ 6";
                case 43:
                    return "PORTJ 7";
                case 44:
                    return "PORTK 0";
                case 45:
                    return "PORTK 1";
                case 46:
                    return "PORTK 2";
                case 47:
                    return "PORTK 3";

                // Any index of 48 or more gives an empty string, so a caller can detect an
                // unmapped index with a length check.
                default:
                    return "";
            }
        }

        /// <summary>
        /// A second pin table with 36 entries for indices 0..35; every other index returns an empty
        /// string. For n from 1 to 27, index n here equals GetuCPort(n - 1). For example, PORTB 1
        /// is index 8 here and index 7 there. From index 28 on the two tables differ, and this one
        /// does not say which table a caller should use.
        /// </summary>
        public static string GetuCPort_v31(byte id)
        {
            switch (id)
            {
                // This is the only label in the table that GetuCPort lacks at its start. Placing
                // it at index 0 is what shifts every following label one index higher compared
                // with GetuCPort.
                case 0:
                    return "PORTQ 3";
                case 1:
                    return "PORTA 1";
                case 2:
                    return "PORTA 2";
                case 3:
                    return "PORTA 3";
                case 4:
                    return "PORTA 4";
                case 5:
                    return "PORTA 5";                   
                case 6:
                    return "PORTA 6";
                case 7:
                    return "PORTA 7";
                case 8:
                    return "PORTB 1";
                case 9:
                    return "PORTB 2";
                case 10:
                    return "PORTB 3";
                case 11:
                    return "PORTB 4";
                case 12:
                    return "PORTB 5";
                case 13:
                    return "PORTB 6";
                case 14:
                    return "PORTB 7";
                case 15:
                    return "PORTC 0";
                case 16:
                    return "PORTC 1";
                case 17:
                    return "PORTC 2";
                case 18:
                    return "PORTC 3";
                case 19:
                    return "PORTC 4";
                case 20:
                    return "PORTC 5";
                case 21:
                    return "PORTC 6";
                case 22:
                    return "PORTC 7";
                case 23:
                    return "PORTD 0";
                case 24:
                    return "PORTD 1";
                case 25:
                    return "PORTD 2";
                case 26:
                    return "PORTD 3";
                case 27:
                    return "PORTD 4";
                // From index 28 this table has PORTE 0 and 1, which GetuCPort lacks, then F0, F1,
                // F4 in ascending order and J0..J2. The pins F5..F7, J3..J7, H4, H5, K0..K3 and K5
                // from GetuCPort have no index here.
                case 28:
                    return "PORTE 0";
                case 29:
                    return "PORTE 1";
                case 30:
                    return "PORTF 0";
                case 31:
                    return "PORTF 1";
                case 32:
                    return "PORTF 4";
                case 33:
                    return "PORTJ 0";
                case 34:
                    return "PORTJ 1";
                case 35:
                    return "PORTJ 2";       

                // Indices 36 and above give an empty string. An index that is valid in GetuCPort,
                // such as 40 (PORTJ 4 there), is therefore empty here.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns the byte offset of a block's configuration record in a layout of 20-byte real-IO
        /// records followed by 12-byte internal records. Worked values: id 3 gives 3 * 20 = 60; id
        /// 49 gives 980 and that record ends at 1000; id 50 gives 1000 + 0 * 12 = 1000; id 60 gives
        /// 1000 + 10 * 12 = 1120; id 249 gives 1000 + 199 * 12 = 3388. The static fields are read
        /// on every call.
        /// </summary>
        public static UInt32 GetConfigAddresFromId(byte id)
        {            
            // The comparison is strict, so id 49 is still a real-IO record and id 50 is the first
            // internal record.
            if(id < MAX_UMSR_REALIOBLOCK_COUNT)
            {
                // Both byte operands are promoted to int before multiplying, so the product is not
                // truncated to a byte. Id 49 gives 980, not 980 mod 256.
                return (UInt32)(id * UMSR_REALIOBLOCK_CONFIGSIZE); //real io ist 20 bytes
            }
            else
            {
                // This is the total size of the real-IO area, 50 * 20 = 1000; internal records are
                // counted from there.
                int offset = MAX_UMSR_REALIOBLOCK_COUNT* UMSR_REALIOBLOCK_CONFIGSIZE;
                // Turns id into a zero-based index among the internal records. Id is at least 50
                // in this branch, so the byte subtraction cannot wrap below zero. Only the local
                // copy of the argument changes.
                id -= MAX_UMSR_REALIOBLOCK_COUNT;
                // No upper bound is checked: ids of MAX_UMSRBLOCK_COUNT or more still get an
                // address. For example, id 250 gives 1000 + 200 * 12 = 3400, equal to
                // BEGIN_EXT_PARAMETER_ADDR, and id 255 gives 1000 + 205 * 12 = 3460.
                return (UInt32)(offset + (id * UMSR_INTERNBLOCK_CONFIGSIZE));//internblock ist 12 bytes
            }
        }

        /// <summary>
        /// Builds the catalogue of 129 entries. Functions without subfunctions get one entry each;
        /// functions with subfunctions get one entry per function and subfunction pair. Func
        /// therefore repeats, and only the pair (Func, SubFunc) identifies an entry. Texts come
        /// from the application resources through TryFindResource, which returns null for a missing
        /// key; the string cast passes that null on, while a resource of another type throws
        /// InvalidCastException. If Application.Current is null, the first lookup throws.
        /// </summary>
        public static List<BlockOption> GetBlockOption()
        {
            // A new list is built on each call, so callers may sort, filter or modify it without
            // affecting other callers.
            List<BlockOption> res = new List<BlockOption>();

            // Entries for functions without subfunctions set only IsRealIO, Titel, Func and Desc,
            // with Desc taken from a FuncDesc_KEY_ resource. SubFunc, SubFuncTitel, GroupDesc and
            // IsEnable keep the BlockOption defaults. Do not assume these defaults match the
            // IsEnable = true that the subfunction entries set explicitly.
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_1"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_1") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_2"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_2") });
            // The three frequency-output entries share BLOCK_FUNCTION_FREQUENZ_OUT and differ only
            // in SubFunc. In every subfunction entry, Desc comes from a SubFuncDesc_KEY_ resource
            // and GroupDesc from a GroupDesc_KEY_ resource. All four keys of one entry (NAME,
            // SubFuncTitel, SubFuncDesc, GroupDesc) share the same suffix, such as 13_Frequenz.
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_13_Frequenz"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT, SubFunc = (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_FREQ, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_13_Frequenz"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_13_Frequenz"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_13_Frequenz_mit_Counter"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT, SubFunc = (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_COUNTER, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_13_Frequenz_mit_Counter"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz_mit_Counter"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_13_Frequenz_mit_Counter"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_13_Frequenz_mit_Counter_Stopp"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT, SubFunc = (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_COUNTER_STOP, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_13_Frequenz_mit_Counter_Stopp"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_13_Frequenz_mit_Counter_Stopp"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_13_Frequenz_mit_Counter_Stopp"), IsEnable = true });

            // IsRealIO is set by hand for each entry. It is not derived from the function code or
            // from the 20-byte and 12-byte split in GetConfigAddresFromId, so a new entry needs
            // its flag chosen explicitly.
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_3"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_3") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_4"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_4") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_5"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_5") });
            
            
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_7"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_7") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_8"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_8") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_9"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_9") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_10"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_10") });
            // This energy-reset entry is the one entry in the group from ANALOG_IN to ATM90_IN
            // with IsRealIO = false; its neighbours, the S0 entries and ATM90, are all true.
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_11"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_11") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_12"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_12") });

            // From the PID entry onward, most entries have IsRealIO = false. The exceptions
            // further down are the supply, SPI, exSPI, thermocouple, encoder and stepper entries.
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_100"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_100") });
            //Begin DigitaleGrundFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_AND"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_AND, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_AND"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_AND"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_AND"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_ANDWithFlank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_ANDWithFlank, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_ANDWithFlank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_ANDWithFlank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_ANDWithFlank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_NAND"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NAND, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_NAND"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_NAND"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_NAND"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_NANDWithFlank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NANDWithFlank, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_NANDWithFlank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_NANDWithFlank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_NANDWithFlank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_OR"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_OR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_OR"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_OR"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_OR"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_NOR"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NOR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_NOR"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_NOR"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_NOR"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_XOR"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_XOR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_XOR"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_XOR"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_XOR"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_NOT"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NOT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_NOT"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_NOT"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_NOT"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_H_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_HIFlanke, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_H_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_H_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_H_Flank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_L_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_LOWFlanke, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_L_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_L_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_L_Flank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_H_Pegel"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_HIPegel, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_H_Pegel"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_H_Pegel"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_H_Pegel"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_102_L_Pegel"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION, SubFunc = (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_LOWPegel, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_102_L_Pegel"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_102_L_Pegel"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_102_L_Pegel"), IsEnable = true });
            //End GrundFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Einschaltverzoegerung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EINSCHALTEN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Einschaltverzoegerung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Einschaltverzoegerung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Einschaltverzoegerung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Ausschaltverzoegerung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_AUSSCHALTEN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Ausschaltverzoegerung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Ausschaltverzoegerung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Ausschaltverzoegerung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Ein_Aus_Schaltverzoegerung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EIN_AUS, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Ein_Aus_Schaltverzoegerung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Ein_Aus_Schaltverzoegerung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Ein_Aus_Schaltverzoegerung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Speichernde_Einschaltverzoegerung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EINSPEICHERN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Speichernde_Einschaltverzoegerung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Speichernde_Einschaltverzoegerung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Speichernde_Einschaltverzoegerung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Wischrelais_Impulsausgabe"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_IMPULS, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Wischrelais_Impulsausgabe"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Wischrelais_Impulsausgabe"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Wischrelais_Impulsausgabe"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Flankengetriggertes_Wischrelais"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_WIPER, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Flankengetriggertes_Wischrelais"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Flankengetriggertes_Wischrelais"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Flankengetriggertes_Wischrelais"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Symmetrischer_Taktgeber"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Symmetrischer_Taktgeber"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Symmetrischer_Taktgeber"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Symmetrischer_Taktgeber"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Zufallsgenerator"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_RANDOM, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Zufallsgenerator"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Zufallsgenerator"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Zufallsgenerator"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Selbsthalterelais"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_SELFHOLD, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Selbsthalterelais"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Selbsthalterelais"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Selbsthalterelais"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Stromstossrelais"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_BELL, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Stromstossrelais"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Stromstossrelais"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Stromstossrelais"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Betriebsstundenzaehler"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_OPERATINGHOURS, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Betriebsstundenzaehler"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Betriebsstundenzaehler"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Betriebsstundenzaehler"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Zeitstempel"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCKSTAMP, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Zeitstempel"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Zeitstempel"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Zeitstempel"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Impuls_Teiler"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_DIVIDE_PULSE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Impuls_Teiler"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Impuls_Teiler"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Impuls_Teiler"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_103_Impuls_Zeit_in_us"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCKTIME, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_103_Impuls_Zeit_in_us"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_103_Impuls_Zeit_in_us"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_103_Impuls_Zeit_in_us"), IsEnable = true });

            //Begin NumFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Addieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ADD, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Addieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Addieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Addieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Subtrahieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUB, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Subtrahieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Subtrahieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Subtrahieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Dividieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_DIV, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Dividieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Dividieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Dividieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Multiplizieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MUL, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Multiplizieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Multiplizieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Multiplizieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Aufsummieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUM, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Aufsummieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Aufsummieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Aufsummieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Delta"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_DELTA, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Delta"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Delta"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Delta"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Ableiten"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ABL, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Ableiten"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Ableiten"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Ableiten"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Integrieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_INTEG, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Integrieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Integrieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Integrieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Minimum"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MIN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Minimum"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Minimum"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Minimum"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Maximum"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MAX, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Maximum"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Maximum"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Maximum"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Absolut"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ABS, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Absolut"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Absolut"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Absolut"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Minimalwert_Grenze"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MINLIMIT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Minimalwert_Grenze"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Minimalwert_Grenze"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Minimalwert_Grenze"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Maximalwert_Grenze"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MAXLIMIT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Maximalwert_Grenze"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Maximalwert_Grenze"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Maximalwert_Grenze"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Schleichmengen"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_NULL, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Schleichmengen"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Schleichmengen"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Schleichmengen"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_104_Mittelwert"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION, SubFunc = (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MEAN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_104_Mittelwert"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_104_Mittelwert"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_104_Mittelwert"), IsEnable = true });
            //End NumFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_105"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_105") });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_106"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_106") });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_0"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_0") });

            // The supply entry is a single entry with IsRealIO = true, although the
            // system-function entries that follow it are all false.
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_200"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_200") });
            //Begin SystemFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Zustand"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_SYSSTAT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Zustand"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Zustand"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Zustand"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Laststrom"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_LASTSTROM, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Laststrom"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Laststrom"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Laststrom"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Boardtemperatur"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_BAORDTEM, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Boardtemperatur"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Boardtemperatur"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Boardtemperatur"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Prozessorauslastung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_APU, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Prozessorauslastung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Prozessorauslastung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Prozessorauslastung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Zykluszeit"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_CTIME, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Zykluszeit"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Zykluszeit"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Zykluszeit"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Systemfehlercode"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_SERRC, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Systemfehlercode"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Systemfehlercode"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Systemfehlercode"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Benutzerfehlercode"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_UERRC, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Benutzerfehlercode"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Benutzerfehlercode"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Benutzerfehlercode"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_201_Lastzustand"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION, SubFunc = (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_LASTSTAT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_201_Lastzustand"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_201_Lastzustand"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_201_Lastzustand"), IsEnable = true });
            //End SystemFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_107_Stundenschaltuhr"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM, SubFunc = (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_HOUR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_107_Stundenschaltuhr"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_107_Stundenschaltuhr"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_107_Stundenschaltuhr"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_107_Tagesschaltuhr"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM, SubFunc = (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_DAY, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_107_Tagesschaltuhr"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_107_Tagesschaltuhr"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_107_Tagesschaltuhr"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_107_Wochenschaltuhr"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM, SubFunc = (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_WEEK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_107_Wochenschaltuhr"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_107_Wochenschaltuhr"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_107_Wochenschaltuhr"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_107_Monatsschaltuhr"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM, SubFunc = (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_MONTH, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_107_Monatsschaltuhr"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_107_Monatsschaltuhr"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_107_Monatsschaltuhr"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_107_Jahresschaltuhr"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM, SubFunc = (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_YEAR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_107_Jahresschaltuhr"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_107_Jahresschaltuhr"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_107_Jahresschaltuhr"), IsEnable = true });
            // SPI is a single entry placed between the timer group and the numeric
            // special-function group. Entry order is simply the order of these Add calls, not the
            // order of BLOCK_FUNCTION.
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_14"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SPI, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_14") });
            //Begin NumSonderFunction
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Rampe"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_RAMP, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Rampe"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Rampe"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Rampe"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Multiplexer"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_MULTIPLEX, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Multiplexer"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Multiplexer"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Multiplexer"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Analogwertueberwachung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_ANALOGSURVEY, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Analogwertueberwachung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Analogwertueberwachung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Analogwertueberwachung"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Analogkomparator"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_COMPARATOR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Analogkomparator"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Analogkomparator"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Analogkomparator"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Schwellwertschalter"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_THRESHOLD, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Schwellwertschalter"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Schwellwertschalter"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Schwellwertschalter"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_SlowPWM"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SLOWPWM, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_SlowPWM"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_SlowPWM"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_SlowPWM"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Asynchroner_Impulsgeber"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SPECIALIMPULS, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Asynchroner_Impulsgeber"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Asynchroner_Impulsgeber"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Asynchroner_Impulsgeber"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Filter"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_FILTER, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Filter"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Filter"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Filter"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Einfrieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_AUTOHOLD, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Einfrieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Einfrieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Einfrieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Einfrieren_Intervall"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_TIMEHOLD, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Einfrieren_Intervall"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Einfrieren_Intervall"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Einfrieren_Intervall"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Wertspeicher"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SAVEVALUE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Wertspeicher"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Wertspeicher"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Wertspeicher"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Power"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_POW, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Power"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Power"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Power"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Scale"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SCALE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Scale"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Scale"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Scale"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Filter_Zeit"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_FILTERINTER, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Filter_Zeit"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Filter_Zeit"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Filter_Zeit"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_112_Messung"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN, SubFunc = (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_MESSURE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_112_Messung"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_112_Messung"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_112_Messung"), IsEnable = true });
            //End NumSonderFunction
            //Begin RemoteGetSet
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Digital_In"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_DIN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Digital_In"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Digital_In"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Digital_In"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Digital_Out"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_DOUT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Digital_Out"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Digital_Out"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Digital_Out"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Analog_In"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_AIN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Analog_In"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Analog_In"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Analog_In"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Analog_Out"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_AOUT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Analog_Out"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Analog_Out"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Analog_Out"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_State"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_STATE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_State"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_State"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_State"), IsEnable = false });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Set_State"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_SETSTATE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Set_State"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Set_State"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Set_State"), IsEnable = false });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_113_Set_State_By_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE, SubFunc = (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_SETSTATEFLANK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_113_Set_State_By_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_113_Set_State_By_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_113_Set_State_By_Flank"), IsEnable = false });
            //End RemoteGetSet
            //Begin State
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Set_State"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_SET_STATE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Set_State"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Set_State"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Set_State"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Set_State_By_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_SET_STATE_FLANK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Set_State_By_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Set_State_By_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Set_State_By_Flank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_State_Up_By_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_STATE_UP_FLANK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_State_Up_By_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_State_Up_By_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_State_Up_By_Flank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_State_Down_By_Flank"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_STATE_DOWN_FLANK, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_State_Down_By_Flank"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_State_Down_By_Flank"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_State_Down_By_Flank"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Is_State"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Is_State"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Is_State"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Is_State"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Is_State_By_Pattern"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Is_State_By_Pattern"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Is_State_By_Pattern"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Is_State_By_Pattern"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Is_State_And"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_AND, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Is_State_And"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Is_State_And"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Is_State_And"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_Is_State_By_Pattern_And"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN_AND, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_Is_State_By_Pattern_And"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_Is_State_By_Pattern_And"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_Is_State_By_Pattern_And"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_State_Value_List"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_VALUE_LIST, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_State_Value_List"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_State_Value_List"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_State_Value_List"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_114_State_Value_List_Ext"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STATE, SubFunc = (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_VALUE_LIST_EXT, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_114_State_Value_List_Ext"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_114_State_Value_List_Ext"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_114_State_Value_List_Ext"), IsEnable = true });
            //End State
            //Begin IFTTT
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Sende_TCP_Befehl"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_SENDTCP, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Sende_TCP_Befehl"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Sende_TCP_Befehl"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Sende_TCP_Befehl"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Fehler_Code_Mustervergleich"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_ERROR_CODE, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Fehler_Code_Mustervergleich"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Fehler_Code_Mustervergleich"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Fehler_Code_Mustervergleich"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Ist_SD_Log"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_EVENT_LOG, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Ist_SD_Log"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_SD_Log"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Ist_SD_Log"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_SD_Log"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_EVENT_LOG, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_SD_Log"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_SD_Log"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_SD_Log"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Ist_Lastkreis_An"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_LAST, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Ist_Lastkreis_An"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_Lastkreis_An"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Ist_Lastkreis_An"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Schalte_Lastkreis"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_SET_LAST, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Schalte_Lastkreis"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Schalte_Lastkreis"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Schalte_Lastkreis"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Warnungen___Fehler_quittieren"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_QUIT_WARN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Warnungen___Fehler_quittieren"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Warnungen___Fehler_quittieren"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Warnungen___Fehler_quittieren"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Benutzer_Fehler_vorhanden"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_USERERROR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Benutzer_Fehler_vorhanden"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Benutzer_Fehler_vorhanden"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Benutzer_Fehler_vorhanden"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Benutzer_Warnung_vorhanden"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_USERWARN, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Benutzer_Warnung_vorhanden"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Benutzer_Warnung_vorhanden"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Benutzer_Warnung_vorhanden"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_System_Fehler_vorhanden"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_SYSTEMERROR, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_System_Fehler_vorhanden"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_System_Fehler_vorhanden"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_System_Fehler_vorhanden"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_115_Ist_Netzwerk_Log"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM, SubFunc = (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_NETWORK_LOG, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_115_Ist_Netzwerk_Log"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_115_Ist_Netzwerk_Log"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_115_Ist_Netzwerk_Log"), IsEnable = true });
            //End IFTTT
            //Begin RFID
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_Karte_vorhanden"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.Karte_vorhanden, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_Karte_vorhanden"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_Karte_vorhanden"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_Karte_vorhanden"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_RFID_Code"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.RFID_Code, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_RFID_Code"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Code"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_RFID_Code"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_RFID_And"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.RFID_And, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_RFID_And"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_And"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_RFID_And"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_RFID_Or"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.RFID_Or, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_RFID_Or"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Or"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_RFID_Or"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_RFID_RS_FlipFlop"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.RFID_RS_FlipFlop, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_RFID_RS_FlipFlop"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_RS_FlipFlop"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_RFID_RS_FlipFlop"), IsEnable = true });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_116_RFID_Code_List"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_RFID, SubFunc = (byte)pmBlock_RFID.SubFuction.RFID_Code_List, SubFuncTitel = (string)Application.Current.TryFindResource("SubFuncTitel_KEY_116_RFID_Code_List"), Desc = (string)Application.Current.TryFindResource("SubFuncDesc_KEY_116_RFID_Code_List"), GroupDesc = (string)Application.Current.TryFindResource("GroupDesc_KEY_116_RFID_Code_List"), IsEnable = true });
            //End RFID

            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_117"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_117") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_118"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_118") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_119"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_119") });
            res.Add(new BlockOption() { IsRealIO = false, Titel = (string)Application.Current.TryFindResource("NAME_KEY_120"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_120") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_6"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_6") });
            res.Add(new BlockOption() { IsRealIO = true, Titel = (string)Application.Current.TryFindResource("NAME_KEY_15"), Func = (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER, Desc = (string)Application.Current.TryFindResource("FuncDesc_KEY_15") });

            // The list holds exactly one entry per Add call above, in that order, with no sorting
            // or de-duplication.
            return res;
        }
        
        /// <summary>
        /// Returns a new BitmapImage for a function and an optional subfunction, loaded by pack URI
        /// from the img or img_block folder of the umsr_port assembly. With the default subfunc 0
        /// it gives the function's generic icon; a nonzero value gives that subfunction's icon
        /// where one is listed. It returns null when fc has no case, when a single-icon function
        /// gets a nonzero subfunc, or when subfunc matches no branch. Nothing is cached.
        /// </summary>
        public static BitmapImage GetBlockSymbol(BLOCK_FUNCTION fc, byte subfunc = 0)
        {
            // Inside each case, a matching branch returns at once. A case whose branches all miss
            // reaches its break and then the shared null at the end.
            switch (fc)
            {                
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN:
                    // Single-icon functions accept only subfunc 0. ANALOG_IN with subfunc 1, for
                    // example, skips this branch, breaks and returns null instead of sensor.png.
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/sensor.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                    }
                    break;
                // Frequency output returns aout.png for 0 and for each of its three subfunctions,
                // the same image ANALOG_OUT uses. Any other subfunc still returns null.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                    }
                    else if (subfunc == (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_FREQ)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                    }
                    else if (subfunc == (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_COUNTER)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                    }
                    else if (subfunc == (byte)BLOCK_FREQ_SUBFUNCTION.BLOCK_FREQ_SUBFUNCTION_COUNTER_STOP)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/aout.png"));
                    }
                    break;
                // PWM input and PWM output both use pwm.png, so the icon alone does not
                // distinguish them.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/pwm.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/pwm.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/counter.png"));
                    }
                    break;                
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/din_blue.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/dout_red.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/so.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/s0_e.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/energie_abrechnung.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/atm90.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/reg2.png"));
                    }
                    break;
                // Because subfunc == 0 is tested first, a BLOCK_DG_SUBFUNCTION member with the
                // value 0 could never reach its own branch; the generic dg_alg.png would be
                // returned instead. The same holds for every case below that lists subfunctions.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_alg.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_AND)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_and.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_ANDWithFlank)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_and_flank.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NAND)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_nand.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NANDWithFlank)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_nand_flank.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_OR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_or.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NOR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_nor.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_XOR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_xor.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_NOT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_not.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_HIFlanke)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_hi_flanke.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_LOWFlanke)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_low_flanke.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_HIPegel)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_hi_pegel.png"));
                    }
                    else if (subfunc == (byte)BLOCK_DG_SUBFUNCTION.BLOCK_DG_SUBFUNCTION_LOWPegel)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dg_low_pegel.png"));
                    }
                    break;
                // Fourteen subfunction branches plus the generic dgs.png, matching the fourteen
                // entries of GetBlockOption. CLOCKSTAMP and CLOCKTIME both return
                // dgs_zeitstempel.png.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EINSCHALTEN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_einschaltverzgerung.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_AUSSCHALTEN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_ausschaltverzgerung.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EIN_AUS)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_einausschaltverzgerung.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_EINSPEICHERN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_speicherndeeinschaltverzoegerung.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_IMPULS)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_wischrelaisimpulsausgabe.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_WIPER)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_flankengetriggerteswischrelais.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_symmetrischertaktgeber.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_RANDOM)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zufallsgenerator.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_SELFHOLD)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_selbsthalterelais.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_BELL)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_stromstossrelais.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_OPERATINGHOURS)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_betriebsstundenzaehler.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCKSTAMP)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zeitstempel.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_DIVIDE_PULSE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_impuls_teiler.png"));
                    }
                    else if (subfunc == (byte)BLOCK_KF_SUBFUNCTION.BLOCK_KF_SUBFUNCTION_CLOCKTIME)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/dgs_zeitstempel.png"));
                    }                    
                    break;
                // Fifteen subfunction branches matching the numeric-function entries of
                // GetBlockOption, with function.png as the generic icon for subfunc 0.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ADD)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_add.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUB)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_sub.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_DIV)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_div.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MUL)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_mul.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_SUM)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_sum.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_DELTA)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_delta.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ABL)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_abl.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_INTEG)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_integ.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MIN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_minimum.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MAX)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_maximum.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_ABS)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_abs.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MINLIMIT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_min_limit.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MAXLIMIT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_max_limit.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_NULL)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_null_limit.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NF_SUBFUNCTION.BLOCK_NF_SUBFUNCTION_MEAN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_mean.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/boolmerker.png"));
                    }
                    break;
                // The folder, img or img_block, is part of each URI string. Moving an image file
                // between folders therefore means editing the matching string here, for example
                // const.png in img for the numeric Merker.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/const.png"));
                    }
                    break;
                // KEINE_FUNKTION has an icon. However, a BLOCK_FUNCTION value with no case in this
                // switch returns null through default. An unknown code thus gets a block from
                // GetBlock but no symbol from this method.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/no2.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/vcc.png"));
                    }
                    break;
                // For subfunc 0 the generic chip2.png comes from img; each of the eight
                // BLOCK_SYS_SUBFUNCTION values listed in GetBlockOption gets its own image from
                // img_block.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/chip2.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_SYSSTAT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_zustand.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_LASTSTROM)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_laststrom.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_BAORDTEM)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_boardtemperatur.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_APU)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_prozessorauslastung.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_CTIME)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_zykluszeit.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_SERRC)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_systemfehlercode.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_UERRC)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_benutzerfehlercode.png"));
                    }
                    else if (subfunc == (byte)BLOCK_SYS_SUBFUNCTION.BLOCK_SYS_SUBFUNCTION_LASTSTAT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/sys_lastzustand.png"));
                    }
                    break;
                // For subfunc 0 the generic timer.png is returned; the five ALARM subfunctions,
                // hour through year, each have their own image.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/timer.png"));
                    }
                    else if (subfunc == (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_HOUR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_h.png"));
                    }
                    else if (subfunc == (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_DAY)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_d.png"));
                    }
                    else if (subfunc == (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_WEEK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_w.png"));
                    }
                    else if (subfunc == (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_MONTH)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_m.png"));
                    }
                    else if (subfunc == (byte)BLOCK_AL_SUBFUNCTION.BLOCK_AL_SUBFUNCTION_YEAR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/tc_y.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SPI:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/spi.png"));
                    }
                    break;
                // SAVEVALUE and MESSURE both return nf_savevalue.png, and POW uses
                // function_power.png, which is named like the numeric-function images. Fifteen
                // subfunction branches in all.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/func_s.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_RAMP)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_ramp.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_MULTIPLEX)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_mux.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_ANALOGSURVEY)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_analog_ctr.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_COMPARATOR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_comp.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_THRESHOLD)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_schw.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SLOWPWM)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_pwm.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SPECIALIMPULS)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_async_impuls.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_FILTER)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_filter.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_AUTOHOLD)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_einfrieren.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_TIMEHOLD)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_einfrieren_intervall.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SAVEVALUE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_savevalue.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_POW)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/function_power.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_SCALE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/ns_scale.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_FILTERINTER)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_filter_intervall.png"));
                    }
                    else if (subfunc == (byte)BLOCK_NSF_SUBFUNCTION.BLOCK_NSF_SUBFUNCTION_MESSURE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/nf_savevalue.png"));
                    }
                    break;
                // All seven remote subfunctions have images, including the three that
                // GetBlockOption marks IsEnable = false, so a symbol lookup does not depend on
                // that flag.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/connect_to.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_DIN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_din.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_DOUT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_dout.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_AIN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_ain.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_AOUT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_aout.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_STATE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_getstate.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_SETSTATE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remote_setstate.png"));
                    }
                    else if (subfunc == (byte)BLOCK_REMOTE_SUBFUNCTION.BLOCK_REMOTE_SUBFUNCTION_SETSTATEFLANK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/remotesetstateflank.png"));
                    }
                    break;
                // Ten state subfunction branches plus statemachine.png for 0. VALUE_LIST and
                // VALUE_LIST_EXT return the same image.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STATE:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/statemachine.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_SET_STATE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_set.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_SET_STATE_FLANK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_set_by_flank.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_STATE_UP_FLANK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_up_by_flank.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_STATE_DOWN_FLANK)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_down_by_flank.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_is_state.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_is_state_by_pattern.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_AND)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_is_state_and.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_IS_STATE_PATTERN_AND)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_is_state_by_pattern_and.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_VALUE_LIST)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_value_list.png"));
                    }
                    else if (subfunc == (byte)BLOCK_STATE_SUBFUNCTION.BLOCK_STATE_SUBFUNCTION_VALUE_LIST_EXT)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/state_value_list.png"));
                    }
                    break;
                // The generic icon is umsr2.png from img; each of the eleven BLOCK_PM_SUBFUNCTION
                // values has a separate img_block image.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/umsr2.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_SENDTCP)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyssendtcp.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_ERROR_CODE)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyserrorcode.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_EVENT_LOG)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyseventlog.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_EVENT_LOG)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyslogvalue.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_LAST)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysislast.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_SET_LAST)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsyssetlast.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_QUIT_WARN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysquitwarn.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_USERERROR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisusererror.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_USERWARN)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisuserwarn.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_SYSTEMERROR)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysissystemerror.png"));
                    }
                    else if (subfunc == (byte)BLOCK_PM_SUBFUNCTION.BLOCK_PM_SUBFUNCTION_IS_NETWORK_LOG)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/pmsysisnetlog.png"));
                    }
                    break;
                // Subfunctions here are compared against pmBlock_RFID.SubFuction, the nested enum
                // that GetBlockOption also uses, so both places must change together if that enum
                // changes.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_RFID:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.Karte_vorhanden)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_karte_vorhanden.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.RFID_Code)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.RFID_And)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code_and.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.RFID_Or)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_code_or.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.RFID_RS_FlipFlop)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_flipflop.png"));
                    }
                    else if (subfunc == (byte)pmBlock_RFID.SubFuction.RFID_Code_List)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/rfid_list.png"));
                    }
                    break;
                // The last six functions are single-icon cases, like those at the top: only
                // subfunc 0 gives an image, and anything else returns null.
                case BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/scope.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/exspi.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/thermoelement.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/paramoption.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/encoder.png"));
                    }
                    break;
                case BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER:
                    if (subfunc == 0)
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img_block/stepper.png"));
                    }
                    break;
                // Reached only when fc matches no case above, which includes any byte cast to
                // BLOCK_FUNCTION that equals no member.
                default:
                    return null;
            }
            // Shared exit for every case that broke out without returning. Together with default,
            // this makes null the only result that is not an image.
            return null;
        }      
    }
}
