/*
 * Decodes CAN signal fields from payload bytes into text, and encodes text back into payload
 * bytes, using a signal's start bit, length, byte order, data type, factor and offset. The
 * abstract base keeps that configuration, which is set from a CSignalObject at construction or
 * refreshed on each call to GetDataPresentated(sigObj, ...). The base supplies GetFieldValue to
 * extract a field and GetCanData to insert one. Each subclass overrides GetDataPresentated to turn
 * the extracted bits into physical, raw decimal, raw hex or value-description text. The CANData
 * union lets the same extracted 64 bits be read as an integer, float or double without numeric
 * conversion. The configuration must be set before any extraction, because every path reads
 * Startbit, Length and ByteOrder.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DBCReader;
using CANLib;
using System.Windows.Forms;


namespace NSDataPresenter
{
    // Union type for can data
    [StructLayout(LayoutKind.Explicit)]
    public struct CANData
    {
        /// <summary>
        /// Each byte field overlays one byte of the 64-bit members; on a little-endian host d0 is
        /// the least significant byte of uDataLong.
        /// </summary>
        [FieldOffset(0)] public Byte d0;
        [FieldOffset(1)] public Byte d1;
        [FieldOffset(2)] public Byte d2;
        [FieldOffset(3)] public Byte d3;
        [FieldOffset(4)] public Byte d4;
        [FieldOffset(5)] public Byte d5;
        [FieldOffset(6)] public Byte d6;
        [FieldOffset(7)] public Byte d7;
        /// <summary>
        /// uDataLong, sDataLong and DataDouble span the same eight bytes, so writing one and
        /// reading another reinterprets the bits. DataFloat covers only the first four bytes, which
        /// on a little-endian host are the low 32 bits where an extracted field lands.
        /// </summary>
        [FieldOffset(0)] public UInt64 uDataLong;
        [FieldOffset(0)] public Int64 sDataLong;
        [FieldOffset(0)] public double DataDouble;
        [FieldOffset(0)] public float DataFloat;
    }

    // Abstract base class DataPresenter for common Serialization issues
    public abstract class DataPresenter
    {
        private int m_StartBit;
        private int m_Length;
        /// <summary>
        /// A value of 1 selects Intel (LSB first) in GetFieldValue and GetCanData, and any other
        /// value takes their Motorola paths. invert flips bit numbering only when the value is 0.
        /// </summary>
        private int m_ByteOrder;
        private double m_Factor;
        private double m_Offset;
        /// <summary>
        /// Maps raw integer values to value names. It is filled only by
        /// GetDataPresentated(CSignalObject, ...) or the SignalValueDesc setter, and stays null
        /// until then.
        /// </summary>
        protected SortedList <Int64, String> _signalValueDesc;
        private DataTypes m_DataType;

        /// <summary>
        /// Leaves every signal setting at zero; set the properties or call SetSignalCharacteristics
        /// before extracting data.
        /// </summary>
        public DataPresenter()
        {
        }

        public DataPresenter(CSignalObject signal)
        {
            SetSignalCharacteristics( signal);
        }

        
       
        /// <summary>
        /// Builds the field in the low Length bits of a 64-bit value by shifting every payload byte
        /// into its place, ORing the bytes together and then masking to Length bits. The caller
        /// then reads the union as an integer or IEEE type. Bits of bytes outside the field are
        /// shifted out or removed by the mask.
        /// </summary>
        protected CANData GetFieldValue(byte[] byteArray, Int32 ByteOrder)
        {
			UInt64 bitMask = 0;
			CANData canFieldValue = new CANData();
			Int64 canFieldShift = 0;
			bitMask = (UInt64)GetBitmask(Length);

            // Check byte order before extracting data
            if (ByteOrder == 1)
            {
                // Intel - LSB first
				for (int i = 0; i < byteArray.Length; i++) 
				{
					// Extract 8 bytes from buffer and assign it to data buffer
					UInt64 temp = byteArray[i];
					// Byte i holds bits i*8 to i*8+7, so moving it by i*8 - Startbit puts the
					// field's first bit at bit 0. With Startbit 4 and Length 8, byte 0 moves right
					// by 4, which drops its bits 0 to 3, and byte 1 moves left by 4; the mask
					// later keeps bits 0 to 7.
					int shift = i * 8  - Startbit;
					if(shift > 0)
					{
						temp <<= shift;
					}
					else if(shift < 0)
					{
						temp >>= Math.Abs(shift);
					}
					// C# reduces a 64-bit shift count to its low six bits, so a byte 63 or more
					// bits away would wrap around instead of vanishing; such bytes are left out of
					// the result.
					if(shift > -63 && shift < 63)
					{
						canFieldShift |= (Int64)temp;
					}
				}
            }
            else
            {
                // Motorola - MSB first
				for (int i = 0; i < byteArray.Length; i++) 
				{
					// Extract 8 bytes from buffer and assign it to data buffer
					UInt64 temp = byteArray[i];
					// Each Motorola byte starts in the top byte, so that the later shifts can
					// align the field's most significant bit with bit 63.
					temp <<= 64 - 8;

					// invert turns Startbit, which is the field's most significant bit, into a
					// distance from the top of byte 0 in MSB-first numbering, and each later byte
					// sits 8 bits further down. With Startbit 7, byte 0 stays in bits 56 to 63 and
					// byte 1 moves to bits 48 to 55.
					int shift = invert(Startbit) - i * 8;
					if(shift > 0)
					{
						temp <<= shift;
					}
					else if(shift < 0)
					{
						temp >>= Math.Abs(shift);
					}
					if(shift > -63 && shift < 63)
					{
						canFieldShift |= (Int64)temp;
					}
				}

				// Moves the Length bits from the top down to bit 0. The shift is arithmetic on
				// Int64, and the mask below clears any copied sign bits. For Startbit 7 and Length
				// 16 the result is byte0 << 8 | byte1.
				canFieldShift >>= (64-Length);
            }

			// Only the low Length bits survive. GetBitmask returns all ones for Length 64, so
			// nothing is removed in that case.
			canFieldValue.sDataLong = (Int64)(bitMask & (UInt64)canFieldShift);
			return canFieldValue;
        }

		/// <summary>
		/// Mirrors the bit index within its byte and keeps the byte: bit b of byte n becomes n*8 +
		/// 7 - b, so 7 becomes 0 and 12 becomes 11. It reads the ByteOrder property, not
		/// GetFieldValue's argument, and returns p unchanged unless that property is 0.
		/// </summary>
		private int invert(int p)
		{
			if(ByteOrder == 0)
			{
				int byteNr = p / 8;
				int byteStart = byteNr * 8;
				int bitnr = p - byteStart;
				return (byteNr + 1) * 8 - (bitnr + 1);
			}
			return p;
		}

        // Set member variables adapted to signal that belongs to this DataPresenter
        public void SetSignalCharacteristics(CSignalObject signal)
        {
            // Set this instance's properties according to the current signal
            ByteOrder = signal.iFormat;
            // The signal's DataType is cast directly, so its numeric values are taken as DataTypes
            // members.
            DataType = (DataTypes)signal.DataType;
            Factor = signal.dFactor;
            Length = signal.iLength;
            Offset = signal.dOffset;
            Startbit = signal.iStartBit;
        }

        /// <summary>
        /// Picks the narrowest CLR type for the field. Integer types are chosen by Length, rounded
        /// up to 8, 16, 32 or 64 bits, so a 12-bit signed field maps to short; IEEE types are
        /// chosen by DataType alone. Any other data type, or an integer Length above 64, yields
        /// object. DataPresenterPhysical.GetCanData converts the raw value to this type.
        /// </summary>
        public Type ValueType
        {
            get
            {
                // Filter out datatype according to database file
                if (DataType == DataTypes.ieee_double)
                    return typeof(double);
                else if (DataType == DataTypes.ieee_float)
                    return typeof(float);
                else if (DataType == DataTypes.integer_signed)
                {
                    if (Length <= 8)
                        return typeof(sbyte);
                    else if (Length <= 16)
                        return typeof(short);
                    else if (Length <= 32)
                        return typeof(int);
                    else if (Length <= 64)
                        return typeof(long);
                }
                else if (DataType == DataTypes.integer_unsigned)
                {
                    if (Length <= 8)
                        return typeof(byte);
                    else if (Length <= 16)
                        return typeof(UInt16);
                    else if (Length <= 32)
                        return typeof(UInt32);
                    else if (Length <= 64)
                        return typeof(UInt64);
                }
                return typeof(object);

            }
        }

        /// <summary>
        /// Fallback for presenters that do not override this method; it returns a fixed message
        /// instead of decoded data.
        /// </summary>
        public virtual String GetDataPresentated(Byte[] byteArray, IFormatProvider iFormatProvider)
        {
            return "Abstract class, can not make presentation";
        }

        /// <summary>
        /// Returns a mask of the low lengthInBits bits: 12 gives 0xFFF and 0 gives 0. Lengths of 64
        /// or more take the else branch, because C# would reduce a shift of 64 to 0 and give 1 - 1
        /// = 0.
        /// </summary>
        public UInt64 GetBitmask(int lengthInBits)
        {
            UInt64 bitmask = 0x0;

            if (lengthInBits < 64)
            {
                bitmask = 0x1;
                bitmask <<= lengthInBits;
                bitmask--;
            }
            else
            {
                bitmask = 0xFFFFFFFFFFFFFFFF;
            }
            return bitmask;
        }

        /// <summary>
        /// Writes the value parsed from sourceData into the signal's bits of destinationDataParam
        /// and leaves every other bit untouched. It returns false without writing anything when the
        /// array is too short. The value is placed within an eight-byte word, byte-swapped for
        /// Motorola, and merged byte by byte starting at byte Startbit / 8.
        /// </summary>
        public virtual bool GetCanData(ref byte[] destinationDataParam, string sourceData, IFormatProvider iFormatProvider)
        {
            UInt64 dataResult = 0x0;
            UInt64 bitmask = 0x0;
            int byteStartNumber = 0;
            int iStartIndex = 0;
            int noOfBytesOfData = 0;
            //
            //	if signal lenght is 0 bytes, do nothing for destination array , that is, 
            //	byteArrayLength will result in value 0.
            //

            bitmask = GetBitmask(Length);

            // If DataType matches none of these branches, dataResult stays 0 and the field is
            // written as zeros.
            if (DataType == DataTypes.integer_signed)
            {
                // A negative value keeps its two's complement bits; the bits above Length are
                // removed by the mask during the merge.
                dataResult = (UInt64)Convert.ToInt64(sourceData);
            }
            else if (DataType == DataTypes.integer_unsigned)
            {
                dataResult = Convert.ToUInt64(sourceData);
            }
            else if (DataType == DataTypes.ieee_float || DataType == DataTypes.ieee_double)
            {
                // The IEEE bits of the value, laid out as GetFieldValue reads them back: a float
                // field of up to 32 bits as float, any other as double.
                CANData value = new CANData();
                if (DataType == DataTypes.ieee_float && Length <= 32)
                    value.DataFloat = Convert.ToSingle(sourceData, iFormatProvider);
                else
                    value.DataDouble = Convert.ToDouble(sourceData, iFormatProvider);
                dataResult = value.uDataLong;
            }

            if (ByteOrder == 1)
            {
                // put the signal in the correct place.
                // within its native 8 byte datatype.

                byteStartNumber = Startbit % 8;
                // For Intel, the field starts at bit Startbit % 8 of byte Startbit / 8, and its
                // higher bits continue into the following bytes.
                iStartIndex = Startbit / 8;
            }
            else
            {
                // For Motorola, Startbit is the field's most significant bit, so this gives the
                // position of the least significant bit within the byte that holds it. With
                // Startbit 7 and Length 4 it is (7 + 9 - 4) % 8 = 4, meaning bits 4 to 7; with
                // Startbit 7 and Length 16 it is 0, meaning two whole bytes.
                byteStartNumber = (Startbit + 8 + 1 - Length % 8) % 8;
                // For both byte orders this is the byte holding Startbit, and it is the first byte
                // the merge loop writes.
                iStartIndex = Startbit / 8;
            }

            // How many bytes does the signal length take?
            noOfBytesOfData = (byteStartNumber + Length) / 8;
            // if there is anything left over in the byte we
            // need one more byte to store it.
            if (((byteStartNumber + Length) % 8) != 0) noOfBytesOfData++;



            // move the bytes to the right place in the 8 native bytes.
            bitmask <<= byteStartNumber;
            // For Intel with Startbit 4 and Length 8, byteStartNumber 4 gives (4 + 8) / 8 = 1 plus
            // one for the remainder, so two bytes, and the value and mask both move up by 4 bits.
            dataResult <<= byteStartNumber;


            // if the byteorder is "motorola/big endian" then we need
            // to swap the data and the bitmask.
            if (ByteOrder == 0)
            {
                //byteSwap!
                dataResult = ((dataResult & 0xFF00000000000000) >> 56) |
                             ((dataResult & 0x00FF000000000000) >> 40) |
                             ((dataResult & 0x0000FF0000000000) >> 24) |
                             ((dataResult & 0x000000FF00000000) >> 8) |
                             ((dataResult & 0x00000000FF000000) << 8) |
                             ((dataResult & 0x0000000000FF0000) << 24) |
                             ((dataResult & 0x000000000000FF00) << 40) |
                             ((dataResult & 0x00000000000000FF) << 56);
                bitmask = ((bitmask & 0xFF00000000000000) >> 56) |
                          ((bitmask & 0x00FF000000000000) >> 40) |
                          ((bitmask & 0x0000FF0000000000) >> 24) |
                          ((bitmask & 0x000000FF00000000) >> 8) |
                          ((bitmask & 0x00000000FF000000) << 8) |
                          ((bitmask & 0x0000000000FF0000) << 24) |
                          ((bitmask & 0x000000000000FF00) << 40) |
                          ((bitmask & 0x00000000000000FF) << 56);
                // After the swap, the field's least significant byte is at the top. Shifting down
                // by 64 - bytes*8 brings the most significant used byte to bits 0 to 7, so the
                // loop writes it first at iStartIndex. For Startbit 7, Length 16 and value 0x1234
                // this gives 0x3412, so 0x12 is written and then 0x34.
                dataResult >>= ((64 - noOfBytesOfData * 8));
                bitmask >>= ((64 - noOfBytesOfData * 8));
            }

            // is the destinationdata array big enough?
            if (destinationDataParam.Length < (noOfBytesOfData + iStartIndex))
            {
                // no it isnt, return false
                return false;
            }
            int dataShift = 0;
            for (int i = iStartIndex; i < (iStartIndex + noOfBytesOfData); i++)
            {
                // Each destination byte first has the field's bits cleared through the inverted
                // mask and then receives the masked data bits. dataShift selects the matching byte
                // of both 64-bit words.
                destinationDataParam[i] &= (byte)(~bitmask >> (dataShift * 8));
                destinationDataParam[i] |= (byte)((dataResult & bitmask) >> (dataShift * 8));
                dataShift++;
            }
            return true;
        }

        // Make presentation of CAN data 
        public virtual String GetDataPresentated(CSignalObject sigObj, Byte[] byteArray, IFormatProvider iFormatProvider)
        {

            // Read needed member variables from the configuration new signal connects this instance to.
            // Maybe not optimal solution, but we do not want to create a new DataPresenter for every signal, or?
            // What to assume? That the signal is selected before use and then all member properties has to be updated?
            ByteOrder = sigObj.iFormat;
            DataType = (DataTypes)sigObj.DataType;
            Factor = sigObj.dFactor;
            Length = sigObj.iLength;
            Offset = sigObj.dOffset;
            Startbit = sigObj.iStartBit;
            // Unlike SetSignalCharacteristics, this overload also takes the value descriptions.
            _signalValueDesc = sigObj.SignalValueDesc;
            // Dispatches to the subclass overload, which decodes with the settings just stored;
            // the settings stay on the instance for later calls.
            return (GetDataPresentated(byteArray, iFormatProvider));
        }

        // Properties
        public virtual int Startbit
        {
            // For Intel this is the field's least significant bit, and for Motorola its most
            // significant bit. Bits are numbered byte*8 plus the bit within the byte, with 7 as
            // the byte's top bit.
            get { return m_StartBit; }
            set { m_StartBit = value; }
        }

        public virtual int Length
        {
            // Field width in bits. GetBitmask treats 64 or more as all ones, and the raw and
            // symbolic integer decoders throw above 64.
            get { return m_Length; }
            set { m_Length = value; }
        }

        public virtual int ByteOrder
        {
            get { return m_ByteOrder; }
            set { m_ByteOrder = value; }
        }

        /// <summary>
        /// DataPresenterPhysical shows raw * Factor + Offset, and its GetCanData applies the
        /// inverse before encoding.
        /// </summary>
        public virtual double Factor
        {
            get { return m_Factor; }
            set { m_Factor = value; }
        }

        public virtual double Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public SortedList<long, string> SignalValueDesc
        {
            get { return _signalValueDesc; }
            set { _signalValueDesc = value; }
        }

        public virtual DataTypes DataType
        {
            // Selects both ValueType and which union member the presenters read.
            get { return m_DataType; }
            set { m_DataType = value; }
        }

        // protected
        protected UInt64 ByteSwap(UInt64 number)
        {
            // Reverses the eight bytes, so 0x0102030405060708 becomes 0x0807060504030201.
            return
                ((0xFF00000000000000 & number) >> 56) |
                ((0x00FF000000000000 & number) >> 40) |
                ((0x0000FF0000000000 & number) >> 24) |
                ((0x000000FF00000000 & number) >> 8) |
                ((0x00000000FF000000 & number) << 8) |
                ((0x0000000000FF0000 & number) << 24) |
                ((0x000000000000FF00 & number) << 40) |
                ((0x00000000000000FF & number) << 56);
        }

        protected uint ByteSwap(uint number)
        {
            // 32-bit version: 0x11223344 becomes 0x44332211.
            return
                ((number & 0x000000FF) << 24)
                |
                ((number & 0x0000FF00) << 8)
                |
                ((number & 0x00FF0000) >> 8)
                |
                ((number & 0xFF000000) >> 24);
        }

        protected UInt16 ByteSwap(UInt16 number)
        {
            // 16-bit version: 0x1122 becomes 0x2211. The casts bring the int arithmetic back to
            // UInt16.
            return (UInt16)(
                    (UInt16)((number & 0xFF00) >> 8)
                    |
                    (UInt16)((number & 0x00FF) << 8)
                );

        }

    }

    // Phys data presentation class
    public class DataPresenterPhysical : DataPresenter
    {

        public DataPresenterPhysical()
        {
            // default constructor, nothing to do
        }

        public DataPresenterPhysical(CSignalObject signal)
            : base(signal)
        {
            // constructor, nothing to do
        }

        /// <summary>
        /// Converts a physical value to raw with (physical - Offset) / Factor, narrows the result
        /// to ValueType, and passes the text to the base encoder. With Factor 0.5 and Offset 10,
        /// "20" becomes 20 for an unsigned 8-bit field. Convert.ChangeType rounds fractional
        /// results to an integer and throws when the value does not fit the type.
        /// </summary>
        public override bool GetCanData(ref byte[] destinationDataParam, string targetData, IFormatProvider iFormatProvider)
        {
            targetData = Convert.ToString(Convert.ChangeType((Convert.ToDouble(targetData, iFormatProvider) - Offset) / Factor, ValueType), iFormatProvider);
            return base.GetCanData(ref destinationDataParam, targetData, iFormatProvider);
        }


        /// <summary>
        /// Estimates the decimal digits of a Length-bit range as round(log10(2^n)) + 1, so 16 bits
        /// gives round(4.82) + 1 = 6. At 64 bits or more it returns 20 without shifting, since the
        /// shift count would wrap.
        /// </summary>
        public uint GetNumberOfSignificantDigits(int lengthInBits)
        {
            if (lengthInBits < 64)
            {
                return (uint)Math.Round(Math.Log10((double)(1UL << lengthInBits))) + 1;
            }
            else
            {
                return 20;
            }
        }

        /// <summary>
        /// Chooses how many decimals to show for a scaling factor. 0.1 gives -round(-1) + 1 = 2,
        /// 0.05 also gives 2, 1 gives 0, and 10 or more is clamped to 0; any factor other than ±1
        /// earns one extra digit.
        /// </summary>
        public uint GetNumberOfDecimals(double factor)
        {
            int decimals = (int)Math.Round(Math.Log10(Math.Abs(factor)));
            decimals = -decimals;

            if (Math.Abs(factor) != 1.0)
                decimals++;
            if (decimals < 0)
                decimals = 0;
            return (uint)decimals;
        }


        // Make presentation of CAN data in physical format
        public override String GetDataPresentated(Byte[] byteArray, IFormatProvider iFormatProvider)
        {
            // The raw field comes back in the low Length bits; signed values still need sign
            // extension.
            CANData sCanFieldValue = GetFieldValue(byteArray, ByteOrder);

            UInt64 value = sCanFieldValue.uDataLong;
            Int64 svalue = sCanFieldValue.sDataLong;

            uint decimals = GetNumberOfDecimals(Factor);

            if (DataType == DataTypes.integer_unsigned || DataType == DataTypes.integer_signed)
            {
                if (DataType == DataTypes.integer_signed)
                {
                    // Moves the field's top bit to bit 63 and shifts back arithmetically to
                    // sign-extend, so with Length 4 and raw 0xE the result is -2.
                    svalue <<= 64 - Length;
                    svalue >>= 64 - Length;
                }
                // An unscaled signal prints the raw integer directly, without the fixed-decimal
                // format.
                if (Factor == 1 && Offset == 0)
                {
                    String str;
                    if (DataType == DataTypes.integer_unsigned)
                    {
                        str = Convert.ToString(value, iFormatProvider);
                    }
                    else
                    {
                        str = Convert.ToString(svalue, iFormatProvider);
                    }
                    return str;
                }

                double result;
                if (DataType == DataTypes.integer_unsigned)
                {
                    result = (double)(value) * Factor + Offset;
                }
                else
                {
                    result = (double)(svalue) * Factor + Offset;
                }
                // Raw 123 with Factor 0.1 and Offset 0 gives 12.3, which format F2 prints as
                // 12.30.
                String resultString = String.Format(iFormatProvider, "{0:F" + decimals.ToString() + "}", result);
                // if too long format with G
                if (resultString.Length > 20)
                {
                    // Fixed notation of large values can exceed 20 characters; G with the digit
                    // count for Length switches to a shorter or exponent form.
                    resultString = String.Format(iFormatProvider, "{0:G" + GetNumberOfSignificantDigits(Length).ToString() + "}", result);
                }
                return resultString;

            }
            else if (DataType == DataTypes.ieee_float || DataType == DataTypes.ieee_double)
            {
                // A float field of up to 32 bits reads DataFloat; a longer float field or a double
                // field of up to 64 bits reads DataDouble.
                if (DataType == DataTypes.ieee_float && Length <= 32)
                {
                    double result = sCanFieldValue.DataFloat * Factor + Offset;
                    return Convert.ToString(result, iFormatProvider);
                }
                else if (Length <= 64)
                {
                    double result = sCanFieldValue.DataDouble * Factor + Offset;
                    return Convert.ToString(result, iFormatProvider);
                }
                else
                {
                    throw new DataPresenterException("CAN signal length invalid!");
                }
            }
            else
            {
                throw new DataPresenterException("CAN signal data type invalid!");
            }
        }
    }


    // Raw Decimal data presentation class
    public sealed class DataPresenterRawDecimal : DataPresenter
    {
        public DataPresenterRawDecimal()
        {
            // default constructor, nothing to do
        }

        public DataPresenterRawDecimal(CSignalObject signal)
            : base(signal)
        {
            // constructor, nothing to do
        }

        // Make presentation of CAN data in RawDecimal format
        public override String GetDataPresentated(Byte[] byteArray, IFormatProvider iFormatProvider)
        {
            // Prints the raw field without scaling, narrowed by Length to the 8, 16, 32 or 64-bit
            // type that matches DataType.
            CANData param = GetFieldValue(byteArray, ByteOrder);
            Int64 value = (Int64)param.uDataLong;

            if (DataType == DataTypes.integer_unsigned)
            {
                if (Length <= 8)
                    return Convert.ToString((Byte)value, 10); // Byte
                else if (Length <= 16)
                    return Convert.ToString((UInt16)value, 10); // UInt16 (Word)
                else if (Length <= 32)
                    return Convert.ToString((UInt32)value, 10); // UInt32 (Dword)
                else if (Length <= 64)
                    return Convert.ToString((UInt64)value); // UInt64 (Long)
                else throw new DataPresenterException("CAN message length spec invalid!");

            }
            else if (DataType == DataTypes.integer_signed)
            {
                if (Length <= 8)
                    return Convert.ToString((SByte)value, 10); // SByte
                else if (Length <= 16)
                    return Convert.ToString((Int16)value, 10); // Int16 (short)
                else if (Length <= 32)
                    return Convert.ToString((Int32)value, 10); // Int32 (int)
                else if (Length <= 64)
                    return Convert.ToString((Int64)value, 10); // Int64 (long)
                else throw new DataPresenterException("CAN message length spec invalid!");
            }
            else if (DataType == DataTypes.ieee_float)
            {
                // A float field of up to 32 bits comes from DataFloat, and a longer one from
                // DataDouble.
                if (Length <= 32)
                    return Convert.ToString(param.DataFloat); // float
                else if (Length <= 64)
                    return Convert.ToString(param.DataDouble); // double
                else
                    throw new DataPresenterException("CAN message length spec invalid!");
            }
            else if (DataType == DataTypes.ieee_double)
            {
                if (Length <= 64)
                    return Convert.ToString(param.DataDouble); // double
                else
                    throw new DataPresenterException("CAN message length spec invalid!");
            }
            else throw new DataPresenterException("CAN message length spec invalid!");
        }
    }

    // Raw Hex data presentation class
    public sealed class DataPresenterRawHEX : DataPresenter
    {
        public DataPresenterRawHEX()
        {
            // default constructor, nothing to do
        }

        public DataPresenterRawHEX(CSignalObject signal)
            : base(signal)
        {
            // constructor, nothing to do
        }

        // Make presentation of CAN data in RawHex format
        public override String GetDataPresentated(Byte[] byteArray, IFormatProvider iFormatProvider)
        {
            CANData param = GetFieldValue(byteArray, ByteOrder);
            Int64 value = (Int64)param.uDataLong;
            if (DataType == DataTypes.integer_unsigned)
            {
                // The narrower unsigned widths use Convert.ToString with base 16, which gives
                // lower-case digits without leading zeros; the 64-bit case uses the X format,
                // which gives upper case.
                if (Length <= 8)
                    return Convert.ToString((Byte)value, 16); // Byte
                else if (Length <= 16)
                    return Convert.ToString((UInt16)value, 16); // UInt16 (Word)
                else if (Length <= 32)
                    return Convert.ToString((UInt32)value, 16); // UInt32 (Dword)
                else if (Length <= 64)
                    return ((UInt64)value).ToString("X"); // UInt64 (Long)
                else throw new DataPresenterException("CAN message length spec invalid!");

            }
            else if (DataType == DataTypes.integer_signed)
            {
                // Each signed case shifts the field's top bit up to the type's top bit and back
                // down to sign-extend before printing. With Length 4 and raw 0xE the value becomes
                // -2, which prints as two's complement hex digits.
                if (Length <= 8)
                    return Convert.ToString((SByte)((sbyte)((sbyte)value << (8 - Length)) >> (8 - Length)), 16); // SByte
                else if (Length <= 16)
                    return Convert.ToString((Int16)((Int16)((Int16)value << (16 - Length)) >> (16 - Length)), 16); // Int16 (short)
                else if (Length <= 32)
                    return Convert.ToString((Int32)((Int32)value << (32 - Length)) >> (32 - Length), 16); // Int32 (int)
                else if (Length <= 64)
                    return Convert.ToString((Int64)((Int64)value << (64 - Length)) >> (64 - Length), 16); // Int64 (long)
                else throw new DataPresenterException("CAN message length spec invalid!");

            }
            else if (DataType == DataTypes.ieee_float)
            {
                if (Length <= 32)
                    return Convert.ToString(param.DataFloat); // float
                else if (Length <= 64)
                    return Convert.ToString(param.DataDouble); // double
                else
                    throw new DataPresenterException("CAN message length spec invalid!");
            }
            else if (DataType == DataTypes.ieee_double)
            {
                if (Length <= 64)
                    return Convert.ToString(param.DataDouble); // double
                else
                    throw new DataPresenterException("CAN message length spec invalid!");
            }
            else throw new DataPresenterException("CAN message length spec invalid!");
        }

    }

    // Symbolic data presentation class
    public sealed class DataPresenterSymbolic : DataPresenter
    {

        /// <summary>
        /// No constructor here takes a signal, so the value table comes from
        /// GetDataPresentated(CSignalObject, ...) or the SignalValueDesc setter.
        /// </summary>
        public DataPresenterSymbolic()
        {
            // default constructor, nothing to do
        }

        // Make presentation of CAN data in symbolic format
        public override String GetDataPresentated(Byte[] byteArray, IFormatProvider iFormatProvider)
        {
            // Looks up the raw value in SignalValueDesc and returns its name. It returns a fixed
            // message when the table is null, empty or lacks the key, and the IEEE data types fall
            // through to the final else.
            CANData param = GetFieldValue(byteArray, ByteOrder);
            Int64 value = (Int64)param.uDataLong;
            if (DataType == DataTypes.integer_unsigned)
            {
                if (Length <= 8)
                {
                    // Each width narrows the raw value and widens it back to the table's Int64 key
                    // type.
                    Byte keyValue = (Byte)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 iKeyValue = (Int64)keyValue;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";
        
                        if (SignalValueDesc.ContainsKey(iKeyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(iKeyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";

                    }
                    else
                       return "Signal names not defined!";

                }     // Byte
                else if (Length <= 16)
                {
                    UInt16 tempKeyValue = (UInt16)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";
      
                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";

                    }
                    else
                        return "Signal names not defined!";

                }   // UInt16 (Word)
                else if (Length <= 32)
                {
                    UInt32 tempKeyValue = (UInt32)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";

                    }
                    else
                        return "Signal names not defined!";

                }   // UInt32 (Dword)
                else if (Length <= 64)
                {
                    UInt64 tempKeyValue = (UInt64)value;
                    if (SignalValueDesc != null)
                    {
                        // At 64 bits, raw values above Int64.MaxValue become negative keys.
                        Int64 keyValue = (Int64)tempKeyValue;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";

                    }
                    else
                        return "Signal names not defined!";

                }   // UInt64 (Long)
                else throw new DataPresenterException("CAN message length spec invalid!");
            }
            else if (DataType == DataTypes.integer_signed)
            {
                if (Length <= 8)
                {
                    
                    Byte tempKeyValue = (Byte)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        // Sign-extends from Length so that negative raw values match negative
                        // keys: with Length 4 and raw 0xE the key is -2.
                        keyValue <<= 64 - Length;
                        keyValue >>= 64 - Length;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";

                    }
                    else
                        return "Signal names not defined!";

                }    // SByte
                else if (Length <= 16)
                {
                    UInt16 tempKeyValue = (UInt16)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        keyValue <<= 64 - Length;
                        keyValue >>= 64 - Length;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";
                    }
                    else
                        return "Signal names not defined!";

                }    // Int16 (short)
                else if (Length <= 32)
                {
                    UInt32 tempKeyValue = (UInt32)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        keyValue <<= 64 - Length;
                        keyValue >>= 64 - Length;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";
                    }
                    else
                        return "Signal names not defined!";

                }    // Int32 (int)
                else if (Length <= 64)
                {
                    UInt64 tempKeyValue = (UInt64)value;
                    if (SignalValueDesc != null)
                    {
                        Int64 keyValue = (Int64)tempKeyValue;
                        keyValue <<= 64 - Length;
                        keyValue >>= 64 - Length;
                        if (SignalValueDesc.Count == 0)
                            return "Signals not defined!";

                        if (SignalValueDesc.ContainsKey(keyValue))
                        {
                            string outValue;
                            SignalValueDesc.TryGetValue(keyValue, out outValue);
                            return outValue;
                        }
                        return "Signal not defined!";
                    }
                    else
                        return "Signal names not defined!";
                
                }           // Int64 (long)
                else throw new DataPresenterException("CAN message length spec invalid!");
            }
            else return "Signal names not defined!";
        }
    }

    //Datapresenter exception class
    [global::System.Serializable]
    public class DataPresenterException : ApplicationException
    {
        public DataPresenterException() { }
        public DataPresenterException(string message) : base(message) { }
        public DataPresenterException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Restores an instance from serialized data, as the Serializable attribute requires.
        /// </summary>
        protected DataPresenterException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }

}
