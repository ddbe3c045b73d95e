/*
 * Converts strings and LitJson values into numbers and flags using invariant-culture parsing and
 * fallback values, and decodes a 16-bit float format with 1 sign, 6 exponent and 9 mantissa bits.
 */
using System;
using System.Globalization;
using UnityEngine;
using LitJson;

public class ValueParser
{

    /// <summary>
    /// These are sentinels meaning no value was given; parseInt(string) returns INT_NOT_GIVEN when
    /// the text is not a number.
    /// </summary>
    public static readonly float FLOAT_NOT_GIVEN = float.NegativeInfinity;
    public static readonly int INT_NOT_GIVEN = int.MinValue;
    public static readonly long LONG_NOT_GIVEN = long.MinValue;


    public static string parseString(object val)
    {
        if (val == null)
        {
            return "";
        }
        return val.ToString();
    }

    public static float parseFloat(string val)
    {
        float realVal = FLOAT_NOT_GIVEN;
        float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out realVal);
        return realVal;
    }

    public static int parseInt(string val, int defaultval)
    {
        float realval = defaultval;

        // Parses as a float, so "2.7" and "1,234.6" are accepted, then rounds: 1234.6 becomes
        // 1235, and halves go to the even neighbour, so 2.5 gives 2; unparseable text gives
        // defaultval.
        if (!float.TryParse(val, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out realval)) realval = defaultval;

        return Mathf.RoundToInt(realval);
    }

    public static int parseInt(JsonData val, int defaultval)
    {
        if (val == null)
        {
            return defaultval;
        }
        return parseInt(val.ToString(), defaultval);
    }

    public static int parseInt(JsonData val, string key, int defaultval)
    {
        if (val == null)
        {
            return defaultval;
        }
        // A null object or missing key yields defaultval; otherwise the value's ToString text is
        // parsed like a string.
        if (val.ContainsKey(key))
        {
            return parseInt(val[key].ToString(), defaultval);
        }
        return defaultval;
    }


    public static int parseInt(string val)
    {
        return parseInt(val, INT_NOT_GIVEN);
    }


    public static long parseLong(string val)
    {
        long realVal = LONG_NOT_GIVEN;
        long.TryParse(val, out realVal);
        return realVal;
    }


    public static bool parseBool(string val)
    {
        int intVal = 0;
        int.TryParse(val, out intVal);
        // Only integer text above zero is true: "1" and "5" give true, while "0", "-1", "true" and
        // "1.0" give false.
        if (intVal <= 0)
        {
            return false;
        }

        return true;
    }


    public static bool parseBoolString(string val)
    {
        // Exact match only, so "TRUE" and " true" give false.
        return val == "True" || val == "true";
    }



    static int expSize = 6;
    static int mSize = 15 - expSize;
    /// <summary>
    /// 半精度数据解码 1S6E9M
    /// </summary>
    /// <param name="myByte"></param>
    /// <returns></returns>
    public static float HalfToFloat(byte[] myByte)
    {
        // Bytes are little-endian: myByte[0] is the low byte.
        ushort half = (ushort)((myByte[1] << 8) + myByte[0]); //获得十六位数据
        int PosOrNag = 1;//符号是正数还是负数，1为正，-1为负
        int Pow = 0;
        uint M = 0;
        double res = 0;

        if ((half >> 15) == 1)//判断符号位	
        {
            PosOrNag = -1;
        }
        Pow = half & 0x7fff;//获取阶码
        Pow >>= mSize; //去掉尾数部分，剩余部分是阶码的加上偏移量（十进制表示）
        // The bias is 2^5 - 1 = 31, so an exponent field of 31 means 2^0.
        Pow -= (1 << (expSize - 1)) - 1;//减偏移，获得真实的指数值
        M = (uint)(half << (expSize + 1) >> (expSize + 1));//获取尾数部分，这里得到的尾数还不是实际值
        // Each set bit i of the low 9 bits adds 2^(i - 9); bytes {0x00, 0x3F} give field 31 with
        // the top mantissa bit set, which is 1.5, while {0x00, 0x3E} give 1.0.
        for (int i = 0; i < mSize; i++)
        {
            if ((M & 1) == 1)//判断最后一位 
                res += Math.Pow(2, i - mSize);      //2^(i-mSize)为归一以后的有效数值位
            M >>= 1;
        }
        // The leading 1 is always added and there is no special case for an exponent field of 0 or
        // 63, so {0, 0} decodes to 2^-31.
        res += 1;
        res *= Math.Pow(2, Pow);//结果*2^(阶码即可)

        return (float)(res * PosOrNag);
    }
} // END
