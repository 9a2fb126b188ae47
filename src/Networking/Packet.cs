/*
 * Builds and parses binary messages in one growable byte array, using a single cursor that both
 * writes and reads advance. Writers call checkAndAlloc to enlarge the array to exactly the cursor
 * plus the bytes needed, then copy BitConverter output at the cursor. Readers decode at the cursor
 * and step past what they consumed, without range checks of their own. Numbers use BitConverter's
 * machine byte order, strings end in a zero byte, and tell or moveBack reposition the cursor.
 */
using System;
using System.Security.Cryptography;
using System.Text;


public class Packet
{
    /// <summary>
    /// Backing array; growth replaces it with a larger copy, so an array taken earlier from bytes()
    /// can go stale.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Reported length, set by the constructors and by growth but not by writes that fit in the
    /// existing array.
    /// </summary>
    private int s;
    /// <summary>
    /// Cursor shared by reads and writes, so after writing it also counts the bytes written.
    /// </summary>
    private int p;


    public Packet()
    {
        data = new byte[128];
        s = data.Length;
        p = 0;
    }

    public Packet(int size)
    {
        data = new byte[size];
        s = size;
        p = 0;
    }

    /// <summary>
    /// The buffer is adopted rather than copied, and size may be smaller than buffer.Length, as
    /// when TCPConnecter wraps a whole received chunk with one frame's length.
    /// </summary>
    public Packet(int size, byte[] buffer)
    {
        data = buffer;
        s = size;
        p = 0;
    }

    /// <summary>
    /// Returns the live array, whose length can exceed what was written; pos() gives the written
    /// count.
    /// </summary>
    public byte[] bytes()
    {
        return data;
    }
    
    public int size()
    {
        return s;
    }

    public int pos()
    {
        return p;
    }

    /// <summary>
    /// Sets the cursor absolutely, with no range check.
    /// </summary>
    public void tell(int n)
    {
        p = n;
    }

    public void moveBack(int n)
    {
        p -= n;
    }

    /// <summary>
    /// Grows to exactly p + n, e.g. a 128-byte array with p = 127 and a 4-byte write becomes a new
    /// 131-byte array, so each write past capacity reallocates.
    /// </summary>
    private void checkAndAlloc(int n)
    {
        if (p + n > data.Length)
        {
            byte[] arry = new byte[p + n];
            System.Buffer.BlockCopy(data, 0, arry, 0, data.Length);
            s = arry.Length;
            data = arry;
        }
    }

    /// <summary>
    /// Copies the char's two bytes, so this value takes two bytes on the wire.
    /// </summary>
    public void writeInt8(char n)
    {
        checkAndAlloc(2);
        System.Buffer.BlockCopy(BitConverter.GetBytes(n), 0, data, p, 2);
        p += 2;
    }
    
    public void writeInt8(int n)
    {
        checkAndAlloc(2);
        // The cast keeps only the low 16 bits, e.g. 70000 is written as 4464.
        System.Buffer.BlockCopy(BitConverter.GetBytes((char)n), 0, data, p, 2);
        p += 2;
    }
   
    public void writeInt32(int n)
    {
        checkAndAlloc(4);
        System.Buffer.BlockCopy(BitConverter.GetBytes(n), 0, data, p, 4);
        p += 4;
    }

    public void writeBool(bool b)
    {
        checkAndAlloc(1);
        System.Buffer.BlockCopy(BitConverter.GetBytes(b), 0, data, p, 1);
        p += 1;
    }
    
    public void writeFloat(float f)
    {
        checkAndAlloc(4);
        System.Buffer.BlockCopy(BitConverter.GetBytes(f), 0, data, p, 4);
        p += 4;
    }
    public void writeVector3(float x, float y, float z)
    {
        int len = sizeof(float) * 3;
        // Space for all 12 bytes is reserved once, before the three copies.
        checkAndAlloc(len);
        System.Buffer.BlockCopy(BitConverter.GetBytes(x), 0, data, p, 4);
        p += 4;
        System.Buffer.BlockCopy(BitConverter.GetBytes(y), 0, data, p, 4);
        p += 4;
        System.Buffer.BlockCopy(BitConverter.GetBytes(z), 0, data, p, 4);
        p += 4;
    }

    public void writeVector4(float x, float y, float z, float w)
    {
        int len = sizeof(float) * 4;
        checkAndAlloc(len);
        System.Buffer.BlockCopy(BitConverter.GetBytes(x), 0, data, p, 4);
        p += 4;
        System.Buffer.BlockCopy(BitConverter.GetBytes(y), 0, data, p, 4);
        p += 4;
        System.Buffer.BlockCopy(BitConverter.GetBytes(z), 0, data, p, 4);
        p += 4;
        System.Buffer.BlockCopy(BitConverter.GetBytes(w), 0, data, p, 4);
        p += 4;
    }

    public void writeString(string str)
    {
        // The terminator is appended before encoding so it is counted; byte count equals
        // str.Length because ASCII gives one byte per char, with non-ASCII chars becoming '?'.
        str += "\0";
        checkAndAlloc(str.Length);
        System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(str), 0, data, p, str.Length);
        p += str.Length;
    }

    public void writeDESString(string str)
    {
    }

    public void writeUTF8String(string str)
    {
        str += "\0";
        // UTF-8 can use several bytes per char, so the encoded array is measured, e.g. "é" plus
        // terminator is 3 bytes.
        byte[] sb = System.Text.Encoding.UTF8.GetBytes(str);
        checkAndAlloc(sb.Length);
        System.Buffer.BlockCopy(sb, 0, data, p, sb.Length);
        p += sb.Length;
    }
    
    public void writeBinary(byte[] d)
    {
        checkAndAlloc(d.Length);
        System.Buffer.BlockCopy(d, 0, data, p, d.Length);
        p += d.Length;
    }


    /// <summary>
    /// Copies only the first len bytes of d.
    /// </summary>
    public void writeBinary(byte[] d, int len)
    {
        checkAndAlloc(len);
        System.Buffer.BlockCopy(d, 0, data, p, len);
        p += len;
    }

    public void writePassword(string str)
    {
        // Fixed 16-byte field: shorter text is zero-padded, longer text is cut to 16 bytes with no
        // terminator.
        byte[] passw = new byte[16];
        checkAndAlloc(passw.Length);
        System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(str), 0, passw, 0, Math.Min(str.Length, passw.Length));
        System.Buffer.BlockCopy(passw, 0, data, p, passw.Length);
        p += passw.Length;
    }

    public int readInt8()
    {
        // Reads two bytes as a char and widens it, giving 0 to 65535.
        int ret = BitConverter.ToChar(data, p);
        p += 2;
        return ret;
    }

    public int readInt32()
    {
        int ret = BitConverter.ToInt32(data, p);
        p += 4;
        return ret;
    }

    public bool readBool()
    {
        bool ret = BitConverter.ToBoolean(data, p);
        p += 1;
        return ret;
    }

    public float readFloat()
    {
        float ret = BitConverter.ToSingle(data, p);
        p += 4;
        return ret;
    }

    public string readString()
    {
        // Scans from the cursor to the first zero byte; e.g. "abc\0" returns "abc" and advances
        // the cursor by 4, past the terminator.
        int i = 0;
        for (; i < s; i++)
        {
            if (data[i + p] == 0x00)
                break;
        }
        string ret = System.Text.Encoding.ASCII.GetString(data, p, i);
        p += i + 1;
        return ret;
    }

    public string readDESString()
    {
        // Decodes exactly as readString does.
        return readString();
    }

    public string readGBKString()
    {
        int i = 0;
        for (; i < s; i++)
        {
            if (data[i + p] == 0x00)
                break;
        }
        string ret = System.Text.Encoding.GetEncoding("GBK").GetString(data, p, i);
        p += i + 1;
        return ret;
    }


    public string readUTF8String()
    {
        int i = 0;
        for (; i < s; i++)
        {
            if (data[i + p] == 0x00)
                break;
        }
        string ret = System.Text.UTF8Encoding.UTF8.GetString(data, p, i);
        p += i + 1;
        return ret;
    }

    public byte[] readBinary(int len)
    {
        // Returns a new copy of len bytes.
        byte[] sdata = new byte[len];
        System.Buffer.BlockCopy(data, p, sdata, 0, len);
        p += len;
        return sdata;
    }

    public string readPassword()
    {
        int i = 0;
        for (; i < 16; i++)
        {
            if (data[i + p] == 0x00)
                break;
        }
        string ret = System.Text.Encoding.ASCII.GetString(data, p, i);
        // Always consumes all 16 bytes, matching writePassword, wherever the zero byte was found.
        p += 16;
        return ret;
    }
}
