/*
 * Keeps one record per asset bundle file loaded from JSON, each with a path, version and size, and
 * builds its download URL as SystemConfig.URL_ASSETBUNDLE + path + ".nta". AssetVersionDataTable
 * points its singleton at the most recently constructed instance, keys records by filename or
 * filename/inner name, and re-sorts its keys after each load. Records with an inner file name are
 * also grouped under their FilePath, so one bundle can yield all of its entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class AssetVersionData : DataObject
{
	public string 	FilePath; //아랫줄들에서 사용
	private string	myName = string.Empty;
	
	public enum AssetBundleKind
	{
		ABKIND_INVALID,
		
		ABKIND_ALL,
		ABKIND_SCENE,
		ABKIND_ICON,
		ABKIND_HENCH,
		ABKIND_ZONE,
		ABKIND_SHARED,
		
		ABKIND_MAX,
	}

	/// <summary>
	/// Indexed by AssetBundleKind, so the order must match the enum from ABKIND_INVALID through
	/// ABKIND_SHARED; ABKIND_MAX has no slot.
	/// </summary>
	static public string[] KeywordForAssetBundle = new string[]{
		string.Empty, "toassetbundle", "scenes", "icons", "henchs", "zones", "shared",
	};

	static public string GetKeyword(AssetBundleKind kind)
	{
		int index = (int)kind;
		// Any kind outside the open range between INVALID and MAX, such as a bad int cast to the
		// enum, falls back to the INVALID slot instead of running past the array.
		if ((int)kind > (int)AssetBundleKind.ABKIND_INVALID && (int)kind < (int)AssetBundleKind.ABKIND_MAX) {
			return KeywordForAssetBundle[index];
		}
		else
		{
			return KeywordForAssetBundle[(int)AssetBundleKind.ABKIND_INVALID];
		}
	}
	
	public string DownloadURL
	{
		get
		{
			return SystemConfig.URL_ASSETBUNDLE + FilePath + ".nta";
		}
	}
	
	public string FileNameIn;
	
	public string FileName
	{
		get
		{
			// An explicit inner name wins; otherwise the last '/' segment of FilePath is used,
			// e.g. ios/zones/iron/iron gives iron.
			if(string.IsNullOrEmpty(FileNameIn))
			{
			string[] splitedNames = FilePath.Split('/'); 
			if(splitedNames == null || splitedNames.Length <= 0)
			{
				splitedNames = FilePath.Split('\\');
			}
			if(splitedNames == null|| splitedNames.Length <= 0)
			{
				return null;
			}
			return splitedNames[ splitedNames.Length - 1 ];
			}
			return FileNameIn;
		}

	}
	
	static public string ExtractFilePathFromURL(string url)
	{
		if(string.IsNullOrEmpty(url))
		{
			return null;
		}
		
		if( !url.Contains(".") )
		{
			return null;
		}
		
		// Reverses DownloadURL by cutting the prefix by length alone and dropping everything from
		// the first '.', so the URL must start with SystemConfig.URL_ASSETBUNDLE; e.g. prefix +
		// ios/zones/iron/iron.nta gives ios/zones/iron/iron.
		return url.Remove(0, (SystemConfig.URL_ASSETBUNDLE).Length).Split('.')[0];
	}
	
	public int Version;
	public string Name
	{
		get
		{
			// Computed once from FilePath and cached in myName; the constructor empties myName so
			// the first read does the split.
			if(string.IsNullOrEmpty(myName))
			{
				if(string.IsNullOrEmpty(FilePath))
				{
					return null;
				}
				
				string[] splitedNames = FilePath.Split('/'); //예 ios/zones/iron/iron.nta
				if(splitedNames == null|| splitedNames.Length <= 0)
				{
					splitedNames = FilePath.Split('\\');
				}
				if(splitedNames == null|| splitedNames.Length <= 0)
				{
					return null;
				}
				return myName = splitedNames[ splitedNames.Length - 1 ];
			}
			else
			{
				return myName;
			}
		}
	}
	public long Size;

	public bool HasBeenDownloaded = false;

	public AssetVersionData()
	{
		ID = FilePath = myName = FileNameIn = string.Empty;
		Version = 0;
		Size = 0;
		HasBeenDownloaded = false;
	}

	public bool NeedToDownload()
	{
		// True when Unity's cache has no entry for this URL at this exact Version, so raising
		// Version in the table forces a new download.
		return !Caching.IsVersionCached(DownloadURL, Version);
	}
	
	public override string ToString ()
	{
		string result = GetType() + "////////////";
		
		result = "\nID:" + ID + " FilePath:" + FilePath + " FileNameIn:" + FileNameIn + " Version:" + Version + " Size:" + Size;
		result += "\nDownloadURL:" + DownloadURL;
		return result;
	}
}

public class AssetVersionDataTable : DataTable<string, AssetVersionData>, JaltaTo.ILoadDataForJson
{
	static AssetVersionDataTable mySingleton;
	
	Dictionary<string, List<AssetVersionData> >
			myFilePathToAssetData = new Dictionary<string, List<AssetVersionData> >();
	
	public AssetVersionDataTable()
	{
		mySingleton = this;
	}
	
	public static AssetVersionDataTable Singleton
	{
		get {
			return mySingleton;
		}
	}
	
	~AssetVersionDataTable()
	{
		Clear();

		foreach(var pair in myFilePathToAssetData)
		{
			pair.Value.Clear();
		}
		myFilePathToAssetData.Clear();
		
		if(mySingleton == this)
		{
			mySingleton = null;
		}
	}
	
	public bool IsForSameData(LitJson.JsonData jsonData, LitJson.JsonData storedJsonData)
	{
		//더 이상 서버에서 내려온 파일 데이터 안 들어옴
		return false;
	}
	
	public virtual DataObject LoadData(LitJson.JsonData jsonData, LitJson.JsonData storedJsonData = null)
	{
		AssetVersionData data = null;
		
		string filename = (string)jsonData["filename"];
		string filenamein = (string)jsonData["filenamein"]; 
		
		// Key is filename alone, or filename/filenamein when an inner name exists, e.g. bundle a
		// with inner b is stored as a/b; an existing key is updated in place.
		string name = string.Empty + filename;
		
		if(!string.IsNullOrEmpty(filenamein))
		{
			name += "/" + filenamein;
		}
		
		if(!myDataTable.ContainsKey(name))
		{
			data = new AssetVersionData();
			data.ID = name;
		}
		else
		{
			data = myDataTable[name];
		}
		
		data.FilePath = filename;
		data.Version = (System.Int32)jsonData["version"];
		data.Size = (System.Int32)jsonData["size"];
		data.FileNameIn = filenamein;
		
		Add(name, data); 
		// Keeps myKeyList in Comparer order after each load.
		SortKeyList();
		
		// Only entries with an inner name join a FilePath group, so GetDataForFilePath returns
		// null for bundles loaded without one.
		if(!string.IsNullOrEmpty(filenamein))
		{
			if(!myFilePathToAssetData.ContainsKey(data.FilePath))
		{
			myFilePathToAssetData[data.FilePath] = new List<AssetVersionData>();
		}
		myFilePathToAssetData[data.FilePath].Add(data);
		}
		
		return data;
	}
	
	public List<AssetVersionData> GetDataForFilePath(string filePath)
	{
		if(myFilePathToAssetData.ContainsKey(filePath))
		{
			return myFilePathToAssetData[filePath];
		}
		else
		{
			return null;
		}
	}
	
	public List<AssetVersionData> GetAll(bool filterDownloaded)
	{
		AssetVersionData allData = null;
		
		List<AssetVersionData> result = new List<AssetVersionData>();
		foreach(var pair in myDataTable)
		{
			// The entry whose path contains the shared keyword is put at index 0 and is returned
			// even when filterDownloaded would skip it.
			if(pair.Value.FilePath.Contains( AssetVersionData.GetKeyword(AssetVersionData.AssetBundleKind.ABKIND_SHARED) ))
			{
				allData = pair.Value;
			}
			else
			{
				if(filterDownloaded && pair.Value.HasBeenDownloaded)
				{
					continue;
				}
				result.Add(pair.Value);
			}
		}
		
		if(allData != null)
		{
			result.Insert(0, allData);
		}
		
		return result;
	}
	
	public override List<string> SortKeyList()
	{
		myKeyList.Sort(Comparer);
		
		return myKeyList;
	}

   /// <summary>
   /// Orders null keys before all others and compares the rest with culture-sensitive
   /// string.Compare.
   /// </summary>
   static private int Comparer(string first, string second)
{
    if (first == null && second == null)
        return 0;
    else if (first == null && second != null)
        return -1;
    else if (first != null && second == null)
        return 1;

    return string.Compare(first, second);
}
}
