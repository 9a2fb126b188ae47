/*
 * Maintains one TCP connection whose setup, sending and receiving run through asynchronous
 * callbacks that report outcomes through events. connect starts a DNS lookup, ipAddressGot
 * connects to the first address found, and connectOver starts the read loop and raises
 * onConnectOK. Outgoing Packets are framed with a 4-byte length prefix that counts itself;
 * receiveData rebuilds such frames from the stream, hands heartbeat frames straight to
 * onReadPacket and queues the rest in mPackets. Callers drain the queue with handlePacket, and
 * every access to mPackets is locked because the read callbacks add to it while callers remove
 * from it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using System.Timers;
using System.Text;


public class TCPConnecter
{
    TcpClient connecter = null;
    private NetworkStream stream = null;

    /// <summary>
    /// Sizes both buffers; a frame declaring a larger length is dropped by receiveData.
    /// </summary>
    private const int cacheSize = 10240;

    
    /// <summary>
    /// FIFO of received non-heartbeat Packets, oldest first.
    /// </summary>
    protected ArrayList mPackets;
    protected byte[] mReadBuffer;
    /// <summary>
    /// Holds bytes of an incomplete frame, carried into the next read; mBrokenLen counts them.
    /// </summary>
    protected byte[] mBrokenBuffer;
    protected int mBrokenLen;


    public delegate void NetCallBack();
    public delegate void ReceiveCallBack(Packet pkt);


    /// <summary>
    /// Handlers are invoked from inside the asynchronous callbacks.
    /// </summary>
    public event NetCallBack onDisconnected;
    public event NetCallBack onConnectOK;
    public event NetCallBack onConnectFailed;
    public event ReceiveCallBack onReadPacket;

    public TCPConnecter()
    {
        mPackets     = new ArrayList();
        connecter    = null;
        stream       = null;
        mReadBuffer  = new byte[cacheSize];
        mBrokenBuffer= new byte[cacheSize];
        mBrokenLen   = 0;
    }

    /// <summary>
    /// Returns true as soon as the lookup starts; the connection outcome arrives later through
    /// onConnectOK or onConnectFailed.
    /// </summary>
    public bool connect(string ip, int port)
    {
        try
        {
            Debug.Log ("connecting " + ip + "[" + port + "] ");

            Dns.BeginGetHostAddresses(ip, new AsyncCallback(this.ipAddressGot), port);
        }
        catch (Exception e)
        {
            Debug.Log("failed to connect " + ip + "(" + port + "); " + e.ToString());
            return false;
        }

        return true;
    }

    protected void ipAddressGot(IAsyncResult ar)
    {
        try
        {
            IPAddress[] addresses = Dns.EndGetHostAddresses(ar);
            // Port recovered from the state object passed in connect.
            int port = (int)ar.AsyncState;
            connecter = new TcpClient();
            // Only the first resolved address is tried.
            connecter.BeginConnect(addresses[0].ToString(), port, new AsyncCallback(connectOver), null);
        }
        catch (System.Exception e)
        {
            Debug.Log("connection failed. " + e.ToString());
            if (onConnectFailed != null)
                onConnectFailed();
        }
    }

    protected void connectOver(IAsyncResult ar)
    {
        try
        {
            // Errors from EndConnect are swallowed; the Connected check below decides the outcome.
            connecter.EndConnect(ar);
        }
        catch (Exception)
        {
        }
        if (!connecter.Connected)
        {
            if (onConnectFailed != null)
                onConnectFailed();
            
            return;
        }

        stream = connecter.GetStream();
        // The read loop starts before onConnectOK is raised, so data may arrive while handlers
        // run.
        stream.BeginRead(mReadBuffer, 0, mReadBuffer.Length, new AsyncCallback(receiveData), null);

        if (onConnectOK != null)
            onConnectOK();
    }

    /// <summary>
    /// Closes stream then client, and raises no event.
    /// </summary>
    public void disconnect()
    {
        if (stream != null)
            stream.Close();

        if (connecter != null)
            connecter.Close();
    }
    

    /// <summary>
    /// Sends raw ASCII with no length prefix, unlike the Packet overloads; any failure, including
    /// having no stream yet, is reported as onDisconnected.
    /// </summary>
    public bool send(String msg)
    {
        try
        {
            stream.Write(Encoding.ASCII.GetBytes(msg), 0, msg.Length);
            stream.Flush();
        }
        catch
        {
            if (onDisconnected != null)
                onDisconnected();

            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes synchronously; e.g. a pkt with pos 10 becomes a 14-byte frame whose first four bytes
    /// hold 14, followed by pkt's first 10 bytes.
    /// </summary>
    public bool sendAndBlock(Packet pkt)
    {
        try
        {
            if (!connecter.Connected)
            {
                if (onDisconnected != null)
                    onDisconnected();

                return false;
            }
            
            Packet total = new Packet(pkt.pos() + 4);
            total.writeInt32(pkt.pos() + 4);
            // Copies pkt's whole array, enlarging total, but only pos + 4 bytes are sent.
            total.writeBinary(pkt.bytes());
            stream.Write(total.bytes(), 0, pkt.pos() + 4);
            stream.Flush();
        }
        catch (Exception e)
        {
        if (onDisconnected != null)
                onDisconnected();

            Debug.LogWarning("[sendAndBlock] " + e.ToString());
            
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same framing as sendAndBlock, but BeginWrite returns at once and completion is finished in
    /// sendCallBack, whose errors also raise onDisconnected.
    /// </summary>
    public bool send(Packet pkt)
    {
        try
        {
            if (!connecter.Connected)
            {
                if (onDisconnected != null)
                    onDisconnected();

                return false;
            }

            Packet total = new Packet(pkt.pos() + 4);
            total.writeInt32(pkt.pos() + 4);
            total.writeBinary(pkt.bytes());

            int bef = BitConverter.ToInt32(pkt.bytes(), 0);

            stream.BeginWrite(total.bytes(), 0, pkt.pos() + 4, new AsyncCallback(this.sendCallBack), bef); 
          
        }
        catch (Exception e)
        {
            if (onDisconnected != null)
                onDisconnected();

            Debug.LogWarning("[send] " + e.ToString());

            return false;
        }
        
        return true;
    }


    private void sendCallBack(IAsyncResult ar)
    {
        try
        {
            stream.EndWrite(ar);
            stream.Flush();
        }
        catch (Exception e)
        {
            if (onDisconnected != null)
                onDisconnected();
            Debug.LogWarning("[sendCallBack] " + e.ToString());
        }
    }

    /// <summary>
    /// Returns the oldest queued packet, or null when the queue is empty.
    /// </summary>
    public Packet handlePacket()
    {
        Packet pkt = null;

        lock (mPackets)
        {
            if (mPackets.Count > 0)
            {

                pkt = mPackets[0] as Packet;
                mPackets.RemoveAt(0);


            }
        }

        return pkt;
    }

    public int packetsNumber()
    {
        int n = 0;

        lock (mPackets)
        {
            n = mPackets.Count;
        }

        return n;
    }

    public void clearPackets()
    {
        lock (mPackets)
        {
            mPackets.Clear();
        }
    }

    /// <summary>
    /// Completes one read, reassembles frames from leftover plus new bytes, and always restarts the
    /// read unless the connection ended.
    /// </summary>
    protected void receiveData(IAsyncResult ar)
    {
        int sizel = 0;
        try
        {
            sizel = stream.EndRead(ar);
        }
        catch (Exception)
        {
        }


        // A failed EndRead also leaves sizel at 0; in that case the read loop is not restarted.
        if (sizel < 1 || !connecter.Connected)
        {
            // 若Socket读取时Size大小为0，则假定服务器端已断开连接
            Debug.Log("Server Disconnected.");
            clearPackets();
            this.stream.Close();
            this.connecter.Close();
            return;
        }
        

        // Leftover bytes from the previous read are placed before the new ones.
        byte[] data = new byte[mBrokenLen + sizel];

        System.Buffer.BlockCopy(mBrokenBuffer, 0, data, 0, mBrokenLen);
        System.Buffer.BlockCopy(mReadBuffer, 0, data, mBrokenLen, sizel);
        int size = data.Length;
        // Fewer than 4 bytes cannot yield a length, so everything is kept for the next read.
        if (data.Length < 4)
        {
            mBrokenLen = data.Length;
            System.Buffer.BlockCopy(data, 0, mBrokenBuffer, 0, mBrokenLen);
        }
        else
        {
            size = BitConverter.ToInt32(data, 0);
            // A frame longer than 10240 bytes cannot be buffered, so the leftover and this read's
            // bytes are discarded.
            if (size > mBrokenBuffer.Length)
            {
                mBrokenLen = 0;
                Debug.Log("Unkonw Boomb Data.");
                //Receive again.
                stream.BeginRead(mReadBuffer, 0, mReadBuffer.Length, new AsyncCallback(this.receiveData), null);
                return;
            }

            // An incomplete first frame is kept whole until more bytes arrive.
            if (size > data.Length)
            {
                mBrokenLen = data.Length;
                System.Buffer.BlockCopy(data, 0, mBrokenBuffer, 0, mBrokenLen);
            }
            else
            {

                lock (mPackets)
                {
                    // The command code sits at offset 4, right after the length prefix; heartbeats
                    // bypass the queue.
                    if (BitConverter.ToInt32(data, 4) == (int)NetCode.CMD_RECV.USER_HEART_BEAT)
                    {
                        // The first frame wraps the whole combined array with size set to the
                        // frame length, so its bytes() may include following frames; its cursor
                        // starts at the length prefix.
                        onReadPacket(new Packet(size, data));
                    }
                    else
                    {
                        mPackets.Add(new Packet(size, data));
                    }
                }
                
                int index = size;
                // Splits the remaining frames; e.g. 30 bytes holding a 12-byte frame, a 10-byte
                // frame and 8 more bytes: index 12 gives 18 left, the 10-byte frame is taken,
                // index 22 leaves 8, and if their prefix exceeds 8 they become leftover.
                while (true)
                {
                    mBrokenLen = data.Length - index;
                    if (mBrokenLen < 4)
                    {
                        System.Buffer.BlockCopy(data, index, mBrokenBuffer, 0, mBrokenLen);
                        break;
                    }
                    size = BitConverter.ToInt32(data, index);
                    if (size > mBrokenLen)
                    {
                        System.Buffer.BlockCopy(data, index, mBrokenBuffer, 0, mBrokenLen);
                        break;
                    }
                    // Later frames get their own arrays, sized exactly to the frame.
                    byte[] singlePacket = new byte[size];
                    System.Buffer.BlockCopy(data, index, singlePacket, 0, size);
                    lock (mPackets)
                    {


                        if (BitConverter.ToInt32(singlePacket, 4) == (int)NetCode.CMD_RECV.USER_HEART_BEAT)
                        {
                            onReadPacket(new Packet(size, singlePacket));
                        }
                        else
                        {
                            mPackets.Add(new Packet(size, singlePacket));
                        }
                    }
                    index += size;
                }
            }
        }
        //Receive again.
        stream.BeginRead(mReadBuffer, 0, mReadBuffer.Length, new AsyncCallback(this.receiveData), null);
    }

    /// <summary>
    /// Blocks for up to 1000 ms while waiting for the reply, then logs success and round-trip time.
    /// </summary>
    public void ping(string ip)
    {
        //Ping the host to test if it's alive
        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
        PingOptions options = new PingOptions();
        // Use the default Ttl value which is 128,
        // but change the fragmentation behavior.
        options.DontFragment = true;

        string data = "Ping";
        byte[] buffer = Encoding.ASCII.GetBytes(data);
        int timeout = 1000;

        PingReply reply = pingSender.Send(ip, timeout, buffer, options);
        Debug.Log("ping " + (reply.Status == IPStatus.Success).ToString() + ";time " + reply.RoundtripTime);
        pingSender.Dispose();
    }

    public void receive()
    {
    }
}
