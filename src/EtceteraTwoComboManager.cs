using UnityEngine;

public class EtceteraTwoComboManager : MonoBehaviour {
	/// <summary>
	/// Set by PlayCinematic and cleared only by OnCinematicComplete or Initialize, so it stays true
	/// until the completion callback runs.
	/// </summary>
	private bool _isPlayingVideo = false;
    private static string IPHONE_VIDEO_FORMAT = ".mp4";
    private static string ANDROID_VIDEO_FORMAT = ".mp4";

	#region Singleton

	private static EtceteraTwoComboManager _instance = null;

	// Gets the singleton for this class. Does a find in the scene if necessary.
	public static EtceteraTwoComboManager Instance {
		get {
			// Check if the instance has not been found yet.
			if(_instance == null) {
				// Try to find the EtceteraTwoComboManager in the scene.
				_instance = GameObject.FindObjectOfType(typeof(EtceteraTwoComboManager)) as EtceteraTwoComboManager;
				
				// Check to see if the instance could not be found in the scene.
				if(_instance == null) {
					// Log an error.
					Debug.Log("Could not locate a EtceteraTwoComboManager object. You must have exactly one EtceteraTwoComboManager in the scene.");
				}
			}
			
			// Return the singleton EtceteraTwoComboManager object.
			return _instance;
		}
	}

	#endregion

	public bool IsPlayingVideo {
		get {
			return _isPlayingVideo;
		}
	}
	
	public void OnCinematicComplete() {
		_isPlayingVideo = false;
	}

	public void Initialize() { 
		_isPlayingVideo = false;
	}
	
	/// <summary>
	/// Pass the name without extension. "intro" plays BASE_REMOTE_FOLDER + "/cinematics/intro.mp4".
	/// The flag is set before the call, so it is true even if playback never starts.
	/// </summary>
	public void PlayCinematic(string pMovieName) {
		_isPlayingVideo = true;
		
		EtceteraAndroid.playMovie(NetworkUpdateManager.BASE_REMOTE_FOLDER + "/cinematics/" + pMovieName + ANDROID_VIDEO_FORMAT, 0u, false, EtceteraAndroid.ScalingMode.AspectFit, true);
	}
}
