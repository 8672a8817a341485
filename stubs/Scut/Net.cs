// Stands in for the Scut client's Net: sends an action over TCP (int32 LE length + body frames) and answers its callback on the frame loop.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

public class Net : MonoBehaviour
{
    public enum eNetError
    {
        eConnectFailed,
        eTimeOut,
    }

    private const int TIMEOUT_MS = 10000;

    private static Net mInstance;
    private static int mMsgId;

    // 网络错误回调 (类型, actionId, 信息)
    public Action<eNetError, int, string> NetErrorCallback;

    // 收到的应答，下一帧的 Update 中处理
    private Queue<Action> mAnswers = new Queue<Action>();

    public static Net Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject("Net");
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<Net>();
            }
            return mInstance;
        }
    }

    // 需要登录：交给游戏的 NetworkManager.SendAfterLogin，未登录时它先登录，再用 SendNotNeedLogin 发出
    public void Send(int actionId, Action<ActionResult> callback, ActionParam actionParam = null, bool showLoading = true)
    {
        // Unlike Scut's own Net, which builds and sends the request itself, this passes the action
        // to the game's NetworkManager when that type is loaded, and otherwise sends it with no
        // login.
        Type manager = FindType("NetworkManager");
        if (manager == null)
        {
            SendNotNeedLogin(actionId, callback, actionParam);
            return;
        }
        object instance = manager.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null, null);
        Func<int, Action<ActionResult>, ActionParam, bool> sendAfterLogin = (Func<int, Action<ActionResult>, ActionParam, bool>)
            Delegate.CreateDelegate(typeof(Func<int, Action<ActionResult>, ActionParam, bool>), instance, "SendAfterLogin");
        sendAfterLogin(actionId, callback, actionParam);
    }

    public void SendNotNeedLogin(int actionId, Action<ActionResult> callback, ActionParam actionParam = null)
    {
        BaseAction action = (BaseAction)Activator.CreateInstance(FindType("Action" + actionId));
        byte[] request = action.BuildRequest(++mMsgId, actionParam);
        byte[] answer = null;
        eNetError error = eNetError.eConnectFailed;
        string message = null;
        try
        {
            // Here the whole exchange blocks the calling thread and uses a new connection each
            // time, while Scut's Net does not wait for the answer; the callback still runs only on
            // a later Update.
            answer = RoundTrip(request);
        }
        catch (Exception e) when (e is SocketException || e is IOException)
        {
            SocketException se = (e as SocketException) ?? (e.InnerException as SocketException);
            if (se != null && se.SocketErrorCode == SocketError.TimedOut)
            {
                error = eNetError.eTimeOut;
            }
            message = e.Message;
        }
        mAnswers.Enqueue(delegate()
        {
            if (answer == null)
            {
                if (NetErrorCallback != null)
                {
                    NetErrorCallback(error, actionId, message);
                }
                return;
            }
            NetReader reader = new NetReader(answer);
            int errorCode = reader.getInt();
            reader.getInt();        // MsgId
            reader.readString();    // ErrorInfo
            reader.getInt();        // ActionId
            if (errorCode != 0)
            {
                if (callback != null)
                {
                    callback(null);
                }
                return;
            }
            action.Decode(reader);
            if (callback != null)
            {
                callback(action.GetResponseData());
            }
        });
    }

    void Update()
    {
        // 只处理这一帧之前到达的应答，回调中新发的请求下一帧应答
        for (int count = mAnswers.Count; count > 0; count--)
        {
            mAnswers.Dequeue()();
        }
    }

    // 连接 NetWriter.SetUrl 的地址 "host:port"，发一帧，收一帧
    private static byte[] RoundTrip(byte[] request)
    {
        string[] address = NetWriter.Url.Split(':');
        using (TcpClient client = new TcpClient())
        {
            client.SendTimeout = TIMEOUT_MS;
            client.ReceiveTimeout = TIMEOUT_MS;
            client.Connect(address[0], int.Parse(address[1]));
            NetworkStream stream = client.GetStream();
            byte[] length = new byte[4];
            BinaryPrimitives.WriteInt32LittleEndian(length, request.Length);
            stream.Write(length, 0, 4);
            stream.Write(request, 0, request.Length);
            return ReadFully(stream, BinaryPrimitives.ReadInt32LittleEndian(ReadFully(stream, 4)));
        }
    }

    private static byte[] ReadFully(NetworkStream stream, int size)
    {
        byte[] data = new byte[size];
        for (int read = 0; read < size; )
        {
            int n = stream.Read(data, read, size - read);
            if (n <= 0)
            {
                throw new IOException("connection closed");
            }
            read += n;
        }
        return data;
    }

    // 在已加载的程序集中按名字找类（游戏的 ActionNNNNN、NetworkManager）
    private static Type FindType(string name)
    {
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type type = assembly.GetType(name);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }
}
