/*
 * Builds big-endian byte arrays for primitive values: each overload takes the host-order output of
 * BitConverter.GetBytes and reverses it in place. On a little-endian host this puts the most
 * significant byte first, e.g. ushort 0x1234 gives {0x34, 0x12}, which is reversed to {0x12,
 * 0x34}.
 */
using System;

public class BitConverterBigEndian
{
    public static byte[] GetBytes(float value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(ulong value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(uint value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(ushort value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(long value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(double value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(short value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    /// <summary>
    /// A char becomes its two-byte UTF-16 code unit, with the high byte first after reversal on a
    /// little-endian host.
    /// </summary>
    public static byte[] GetBytes(char value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    /// <summary>
    /// BitConverter gives a single byte for a bool, so the reversal leaves it unchanged.
    /// </summary>
    public static byte[] GetBytes(bool value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }

    public static byte[] GetBytes(int value)
    {
        byte[] temp = BitConverter.GetBytes(value);
        Array.Reverse(temp);
        return temp;
    }
}
