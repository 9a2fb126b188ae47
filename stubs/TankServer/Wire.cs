// A plain stand-in for the game's server, not the server: the wire format of ../shared/protocol.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TankServer
{
	public class Reader
	{
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, whose Shader.Find returns null for a
		/// shader it cannot find.
		/// </summary>
		readonly byte[] d; int p;
		public Reader(byte[] data, int start) { d = data; p = start; }
		public int I32() { int v = BitConverter.ToInt32(d, p); p += 4; return v; }
		public int U16() { int v = BitConverter.ToUInt16(d, p); p += 2; return v; }
		public bool B() { return d[p++] != 0; }
		public float F() { float v = BitConverter.ToSingle(d, p); p += 4; return v; }
		public long I64() { long v = BitConverter.ToInt64(d, p); p += 8; return v; }
		public string S(Encoding e)
		{
			int end = Array.IndexOf(d, (byte)0, p);
			if (end < 0) end = d.Length;
			string s = e.GetString(d, p, end - p);
			p = end + 1;
			return s;
		}
		public string A() { return S(Encoding.ASCII); }
		public byte[] Peek() { byte[] b = new byte[d.Length - p]; Array.Copy(d, p, b, 0, b.Length); return b; }
		public byte[] Rest() { byte[] b = Peek(); p = d.Length; return b; }
		public string U() { return S(Encoding.UTF8); }
	}

	// One reply: [I32 len][I32 cmd][I32 err][body]
	public class Reply
	{
		readonly MemoryStream m = new MemoryStream();
		readonly BinaryWriter w;
		public Reply(int cmd, int err = 0) { w = new BinaryWriter(m); w.Write(0); w.Write(cmd); w.Write(err); }
		public Reply I32(int v) { w.Write(v); return this; }
		public Reply U16(int v) { w.Write((ushort)v); return this; }
		public Reply B(bool v) { w.Write(v); return this; }
		public Reply F(float v) { w.Write(v); return this; }
		public Reply Raw(byte[] v) { w.Write(v); return this; }
		public Reply A(string s) { w.Write(Encoding.ASCII.GetBytes(s)); w.Write((byte)0); return this; }
		public Reply U(string s) { w.Write(Encoding.UTF8.GetBytes(s)); w.Write((byte)0); return this; }
		public byte[] Bytes()
		{
			w.Flush();
			byte[] b = m.ToArray();
			BitConverter.GetBytes(b.Length).CopyTo(b, 0);
			return b;
		}
	}
}
