// Stands in for the Scut client's GameSetting: the account (Pid, Password) and the fixed facts about this client that login sends.
public class GameSetting
{
    private static GameSetting mInstance;
    public static GameSetting Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameSetting();
            }
            return mInstance;
        }
    }

    private string mPid = string.Empty;
    private string mPassword = string.Empty;

    public string Pid
    {
        get { return mPid; }
        set { mPid = value; }
    }

    public string Password
    {
        get { return mPassword; }
        set { mPassword = value; }
    }

    public int GameID { get { return 7; } }
    public int ServerID { get { return 1; } }
    public string RetailID { get { return "0000"; } }
    public int MobileType { get { return 1; } }   // Android
    public int ScreenX { get { return 1280; } }
    public int ScreenY { get { return 720; } }
    public string ClientAppVersion { get { return "1.0"; } }
}
