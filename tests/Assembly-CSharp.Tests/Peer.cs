/*
 * Opens its own TCP connection, logs in under the given name, sends the room id and waits for its
 * answer, then sends commands on request. A background thread cuts the incoming bytes into frames
 * and queues them, and Wait takes replies out of that queue by command number.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

// A second player in the room, speaking the protocol straight to the stand-in server.
public sealed class Peer : IDisposable
{
	readonly TcpClient tcp = new TcpClient();
	readonly List<Packet> got = new List<Packet>();
	public int id;

	public Peer(int port, string name, int roomId)
	{
		tcp.Connect("127.0.0.1", port);
		// Frames reach got only through this thread, so it must run before the first Wait.
		new Thread(read) { IsBackground = true }.Start();
		Packet p = new Packet();
		p.writeInt32(4098); p.writeString("tank1.0.9"); p.writeUTF8String(name); p.writeString("123456"); p.writeString(""); p.writeString("peer");
		Send(p);
		// The first Int32 after the reply header is the id that every later command carries.
		id = Wait(4610).readInt32();
		p = new Packet(); p.writeInt32(4102); p.writeInt32(id); p.writeInt32(roomId); p.writeUTF8String(name);
		Send(p);
		Wait(4612);
		p = new Packet(); p.writeInt32(4105); p.writeInt32(id); p.writeInt32(1000); p.writeInt32(2000);
		Send(p);
	}

	public void Send(Packet p)
	{
		// The prefix holds the frame's full size, its own 4 bytes included, as read expects.
		byte[] b = new byte[p.pos() + 4];
		BitConverter.GetBytes(b.Length).CopyTo(b, 0);
		Buffer.BlockCopy(p.bytes(), 0, b, 4, p.pos());
		tcp.GetStream().Write(b, 0, b.Length);
	}

	// This player's shell hit the victim: the server applies the damage.
	public void Hit(int victim)
	{
		Packet p = new Packet();
		p.writeInt32(4110); p.writeInt32(id); p.writeInt32(victim);
		Send(p);
	}

	void read()
	{
		// Any read failure, such as the socket closed by Dispose, ends the thread quietly.
		try
		{
			byte[] len = new byte[4];
			while (true)
			{
				tcp.GetStream().ReadExactly(len, 0, 4);
				byte[] f = new byte[BitConverter.ToInt32(len, 0)];
				len.CopyTo(f, 0);
				tcp.GetStream().ReadExactly(f, 4, f.Length - 4);
				lock (got) got.Add(new Packet(f.Length, f));
			}
		}
		catch (Exception) { }
	}

	// The next reply with the command, past its length, command and error.
	public Packet Wait(int cmd, float seconds = 10f)
	{
		for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(20))
			lock (got)
			{
				// Bytes 4 to 7 hold the command. The earliest queued match is removed, so each
				// reply is returned once.
				Packet p = got.Find(x => BitConverter.ToInt32(x.bytes(), 4) == cmd);
				if (p == null) continue;
				got.Remove(p);
				p.tell(12);
				return p;
			}
		throw new TimeoutException("no reply " + cmd);
	}

	public void Dispose() { tcp.Close(); }
}
