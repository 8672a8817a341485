/// <summary>
/// 一个要加载的声音: AudioController里的AudioItem名, 和资源包里声音文件的名字
/// </summary>
public class AudioInfo
{
    public string AudioItemName;
    public string AudioSubItemName;
}
