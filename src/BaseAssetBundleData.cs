/*
 * Holds a bundle's file name, expansion pack id and binary-storage flag, with virtual loaded and
 * loading flags that subclasses can override.
 */
using UnityEngine;

public class BaseAssetBundleData {
	public string 	fileName;
	public int		expansionPackID;
	public bool		isStoredInBinary;
	
	protected bool _isLoaded,
				   _isLoading;

	public BaseAssetBundleData()
	{
	
	}

	public virtual bool IsLoaded
	{
		get
		{
			return _isLoaded;
		}
		set
		{
			_isLoaded = value;
		}
	}

	public virtual bool IsLoading
	{
		get
		{
			return _isLoading;
		}
		set
		{
			_isLoading = value;
		}
	}
}
