/*
 * Checks the client's wire format against a loopback TcpListener acting as the server. A packet
 * given to TCPConnecter.send arrives as one frame whose first Int32 is the whole frame's length. A
 * reply split across two writes is put back together and handed out by handlePacket. An
 * unresolvable host raises onConnectFailed, and Packet password and binary fields read back as
 * written.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class NetworkingTests
{
	/// <summary>
	/// The 4-byte prefix counts itself, so the body read is length minus 4. The prefix stays at the
	/// front, so a Packet built on the frame reads the length first.
	/// </summary>
	static byte[] readFrame(NetworkStream s)
	{
		byte[] len = new byte[4];
		s.ReadExactly(len, 0, 4);
		byte[] frame = new byte[BitConverter.ToInt32(len, 0)];
		Buffer.BlockCopy(len, 0, frame, 0, 4);
		s.ReadExactly(frame, 4, frame.Length - 4);
		return frame;
	}

	[Fact]
	public void LoginRequestIsFramedAndReplyIsQueued()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var conn = new TCPConnecter();
		var connected = new ManualResetEventSlim();
		conn.onConnectOK += () => connected.Set();
		conn.connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		using var peer = listener.AcceptTcpClient();
		Assert.True(connected.Wait(5000));

		Packet pkt = new Packet();
		pkt.writeInt32(4099);
		pkt.writeString("tank1.0.9");
		pkt.writeUTF8String("Ädam");
		pkt.writeString("123456");
		pkt.writeString("0");
		Assert.True(conn.send(pkt));

		byte[] frame = readFrame(peer.GetStream());
		Packet req = new Packet(frame.Length, frame);
		Assert.Equal(frame.Length, req.readInt32());
		Assert.Equal(4099, req.readInt32());
		Assert.Equal("tank1.0.9", req.readString());
		Assert.Equal("Ädam", req.readUTF8String());
		Assert.Equal("123456", req.readString());
		Assert.Equal("0", req.readString());
		// Ending exactly at frame.Length shows nothing follows the last string.
		Assert.Equal(frame.Length, req.pos());

		Packet reply = new Packet();
		reply.writeInt32(0);
		reply.writeInt32(4610);
		reply.writeInt32(0);
		reply.writeInt32(7);
		reply.writeUTF8String("Ädam");
		// Four Int32s, then "Ädam" (Ä takes two UTF-8 bytes), then one more byte: 16 + 5 + 1 = 22.
		int len = 4 + 4 + 4 + 4 + Encoding.UTF8.GetByteCount("Ädam") + 1;
		// Rewinds to overwrite the placeholder 0 at the front with the total length.
		reply.tell(0);
		reply.writeInt32(len);
		// the reply comes in two reads, the first shorter than its length
		peer.NoDelay = true;
		peer.GetStream().Write(reply.bytes(), 0, 2);
		// The pause makes the first two bytes arrive alone, leaving the connecter with half a
		// length prefix.
		Thread.Sleep(100);
		peer.GetStream().Write(reply.bytes(), 2, len - 2);

		Packet got = null;
		// Polls up to 100 times, 20 ms apart, about 2 s in all, until a whole frame comes back.
		for (int i = 0; i < 100 && got == null; i++) { Thread.Sleep(20); got = conn.handlePacket(); }
		Assert.NotNull(got);
		// Skips the length prefix.
		got.readInt32();
		Assert.Equal(4610, got.readInt32());
		Assert.Equal(0, got.readInt32());
		Assert.Equal(7, got.readInt32());
		Assert.Equal("Ädam", got.readUTF8String());
		conn.disconnect();
		listener.Stop();
	}

	[Fact]
	public void AHostThatDoesNotResolveFailsTheConnect()
	{
		var conn = new TCPConnecter();
		var failed = new ManualResetEventSlim();
		conn.onConnectFailed += () => failed.Set();
		// connect returns true before the lookup fails; the failure arrives later through
		// onConnectFailed. The .invalid top-level domain is reserved and never resolves.
		Assert.True(conn.connect("nosuchhost.invalid", 7000));
		Assert.True(failed.Wait(30000));
	}

	[Fact]
	public void PasswordAndBinaryFieldsReadBackAsWritten()
	{
		Packet p = new Packet();
		p.writePassword("secret");
		p.writeBinary(new byte[] { 1, 2, 3 });
		p.writePassword("sixteencharslong");
		Packet r = new Packet(p.pos(), p.bytes());
		Assert.Equal("secret", r.readPassword());
		Assert.Equal(new byte[] { 1, 2, 3 }, r.readBinary(3));
		Assert.Equal("sixteencharslong", r.readPassword());
	}
}
