/*
 * Downloads a URL to a temporary file on a worker thread, resuming from any bytes already there,
 * then renames it to the final path. Load stores its arguments and starts the thread, and Down
 * sets isSucess and then loaded. Update, on the main thread, waits for loaded, passes the stored
 * values to whichever callbacks are set, and removes the component.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;/// <summary>/// 文件下载/// </summary>
public class FileDownload:MonoBehaviour{
	public delegate void LoadFinish(string prefabname,VersionManager.OnGameObj func,string streamPath, bool isSucess,object param,string name,string findname,Type mType,object otherparam);
	public delegate void LoadFinish2(string ConfigName,VersionManager.OnGameObjByAssetName func,bool isSucess,Type mType);

	string name;
	string tmpName;
	string url;

	LoadFinish Func;//非assetbundle回调
	LoadFinish2 Func2;//assetbundle回调
	
	string prefabname;
	VersionManager.OnGameObj func0;
	VersionManager.OnGameObjByAssetName func01;
	string streamPath;
	string findname;
	Type mType;

	public bool isSucess = false;	
	public bool loaded = false;
	object param;

	object otherparam;

	/// <summary>
	/// 设置url,本地存储路径
	/// </summary>
		public void Load(string prefabname,VersionManager.OnGameObj func0,string streamPath,string name,string tname,string url,object mparam,LoadFinish func, string findname,object otherparam,VersionManager.OnGameObjByAssetName func01,LoadFinish2 Func2, Type mType){
		// The flags are reset before the thread starts so that Update does not act on an earlier
		// result.
		Func = func;
		this.Func2 = Func2;
		isSucess = false;
		loaded = false;
		this.name = name;
		tmpName = tname;
		param = mparam;
		this.url = url;
		
		this.prefabname = prefabname;
		this.func0 = func0;
		this.func01 = func01;
		this.streamPath = streamPath;
		this.findname = findname;
		this.mType = mType;

		this.otherparam = otherparam;

		Thread th = new Thread(new ThreadStart(Down));
		th.Start();
			}

	void Update()
	{
		if (loaded) {

						if (Func != null) {
			
								Debug.Log("Func!!!!");
								Func(prefabname,func0,streamPath,isSucess,param,name,findname,mType,otherparam);

						}
						if(Func2!=null)
						{
							Debug.Log("Func2!!!!");
							Func2(findname,func01,isSucess,mType);
						}


						// Removing the component after the callbacks keeps Update from firing them
						// again on later frames.
						UnityEngine.Object.Destroy (this);
				}
		}
	public void Down()
	{
		long p = 0;
		long firstp = 0;
		loaded = false;
		FileStream fs = null; //打开本地临时文件
		bool success=false;

		Debug.Log("File.Exists(tmpName):" + File.Exists(tmpName));
		try
		{
		if (File.Exists(tmpName))
		{
			// OpenWrite starts at position 0, so seeking by the length from Current appends; a
			// 5000-byte partial file resumes at byte 5000.
			fs = File.OpenWrite(tmpName);
			firstp = fs.Length;
			fs.Seek(firstp, SeekOrigin.Current); 

		}
		else
		{
			Debug.Log("tmpName:" + tmpName);
			fs = new FileStream(tmpName, FileMode.Create);
			firstp = 0;
			
		}
		
		}
		catch(Exception er)
		{
			Debug.LogError(er.ToString());
			if(fs!=null)
			{
				fs.Close ();
			}
			isSucess = false;
			loaded = true;
			return;
		}
		HttpWebRequest req=null;
		Stream s=null;

		try
		{
			
			//创建一个HTTP请求
			Debug.Log("url:" + url);
			req = (HttpWebRequest)WebRequest.Create(url);	
		//断点续传核心，设置本地文件流的起始位置
		if(firstp>0) req.AddRange((int)firstp); 
			//取得响应流
			HttpWebResponse resp = (HttpWebResponse)req.GetResponse ();
			// Without a 206 Partial Content reply the body is the whole file, so the old bytes are
			// dropped and writing restarts at 0.
			if(firstp>0 && resp.StatusCode != HttpStatusCode.PartialContent)
			{
				fs.SetLength(0);
				fs.Seek(0, SeekOrigin.Begin);
			}
			s = resp.GetResponseStream (); 
			
			byte[] btArray = new byte[1024]; 
			int contentSize = 0; //块大小
			contentSize = s.Read (btArray, 0, 1024); 
			
			while (contentSize > 0) 
			{ 
				fs.Write (btArray, 0, contentSize);//把流指定到本地文件流 
				contentSize = s.Read (btArray, 0, 1024); //继续读远程文件流
				p += contentSize; 
				
			} 
			success=true;   
		}
		catch(Exception er){
			
			Debug.LogError(er.ToString());
			isSucess = false;
			success=false;
			
		}
		finally{
			if(fs!=null)
			{
				 fs.Close (); 
			}
			if(s!=null)
			{
				 //关闭响应流
				s.Close (); 
			}
			if(req!=null)
			{//中断请求
				req.Abort();
			}
			Debug.Log("loadend "  + success);
		}
		//下载成功后，修改临时文件为正式文件
		if (success)
		{

			try
			{
				// File.Move fails if the destination exists, so any earlier file at the final path
				// is deleted first.
				if(File.Exists(name))
				{
					File.Delete(name);
				}

				File.Move(tmpName,name);
				isSucess = true;

	

			}
			catch (Exception ex)
			{
				Debug.Log(ex.ToString());
				isSucess = false;
			}
		}
		// Set last, after isSucess, because Update acts as soon as it sees loaded.
		loaded = true;
		Debug.Log("loadend2 " + success + " " + loaded);
		
	}

}
