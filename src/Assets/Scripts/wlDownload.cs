/// <summary>
/// 一个地图文件的下载状态
/// </summary>
public class wlDownload
{
	public bool loaded;
	public bool isSucess;
	public string mapname;
	public int ver;
}
