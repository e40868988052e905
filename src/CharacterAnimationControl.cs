/*
 * Sets layers, wrap modes and speeds on a legacy Animation component once, then plays walk, idle,
 * one-shot, star power and sabotage clips on request. Initialize must run before the play methods,
 * since it makes the one-shot clips stop at their end and fixes which layer wins. The one-shot,
 * star power and sabotage methods return the clip length at once and run the rest in coroutines on
 * this component, which share isAnimating, isBeingSabotaged and curSabotageAnim. Win and Lose cut
 * a running hit short and stop the six sabotage clips.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives one character's legacy Animation component. While isBeingSabotaged is true, Walk, Idle
/// and DoAnimation requests are ignored until a hit recovers or Win or Lose ends it.
/// </summary>
public class CharacterAnimationControl : MonoBehaviour
{
    public Animation myAnimation;
    /// <summary>
    /// Set and cleared by __DoAnimation only; read through IsBusy.
    /// </summary>
    public bool isAnimating;
    public bool isBeingSabotaged;
    /// <summary>
    /// Carries the clip name to __DoSabotageAnimation, which is started by name with no argument so
    /// that StopCoroutine with the same name can end it.
    /// </summary>
    public string curSabotageAnim = "";
	
    public bool IsBusy
	{
		get { return isAnimating; }
	}
	
	public void Initialize()
	{
        curSabotageAnim = "";
		// Does nothing when myAnimation is unassigned.
		if(myAnimation)
		{
			myAnimation.Stop();
			
			// Walk and every clip named below must exist on the component, since a missing name
			// gives a null state and the property set throws; only Idle is checked first.
			myAnimation["Walk"].wrapMode = WrapMode.Loop;
			
			if(myAnimation["Idle"])
			{			
				myAnimation["Idle"].wrapMode = WrapMode.Loop;
			}

			// Once makes each of these clips stop at its end instead of looping.
			myAnimation["PoseLeft"].wrapMode 					= WrapMode.Once;
			myAnimation["PoseRight"].wrapMode 					= WrapMode.Once;
			myAnimation["PoseBack"].wrapMode 					= WrapMode.Once;
			myAnimation["StarPower1"].wrapMode 					= WrapMode.Once;
			myAnimation["StarPower2"].wrapMode 					= WrapMode.Once;
			myAnimation["StarPower3"].wrapMode 					= WrapMode.Once;
			myAnimation["Win"].wrapMode 						= WrapMode.Once;
			myAnimation["Lose"].wrapMode 						= WrapMode.Once;
			myAnimation["PerfumeBomb"].wrapMode 				= WrapMode.Once;
			myAnimation["FireBomb"].wrapMode 					= WrapMode.Once;
			myAnimation["HummerBump"].wrapMode 					= WrapMode.Once;
			myAnimation["SpotLightSpecial"].wrapMode 			= WrapMode.Once;
			myAnimation["PokerFace"].wrapMode 					= WrapMode.Once;
			myAnimation["DiscoDodgeBalls"].wrapMode 			= WrapMode.Once;
			myAnimation["Recovery"].wrapMode 			        = WrapMode.Once;

			if(myAnimation["Idle"])
			{
				// Higher layers take precedence in the legacy system, so poses and sabotage clips
				// on 1 override walk, idle, win and lose on 0, and star power and Recovery on 2
				// override both.
				myAnimation["Idle"].layer 							= 0;
			}
			
			myAnimation["Walk"].layer 							= 0;
			myAnimation["Win"].layer 							= 0;
			myAnimation["Lose"].layer 							= 0;
								
			myAnimation["PoseLeft"].layer 						= 1;
			myAnimation["PoseRight"].layer 						= 1;
			myAnimation["PoseBack"].layer 						= 1;
			
			myAnimation["StarPower1"].layer 					= 2;
			myAnimation["StarPower2"].layer 					= 2;
			myAnimation["StarPower3"].layer 					= 2;
			
            myAnimation["Recovery"].layer 					    = 2;
			myAnimation["PerfumeBomb"].layer 					= 1;
			myAnimation["FireBomb"].layer 						= 1;
			myAnimation["HummerBump"].layer 					= 1;
			myAnimation["SpotLightSpecial"].layer 				= 1;
			myAnimation["PokerFace"].layer 						= 1;
			myAnimation["DiscoDodgeBalls"].layer 				= 1;
			
			//change the speed of walk and sabotage animations based on the original frame rate of the animations.
            //this allows accurate spacing of items dropped and other timed animations
            float curFrameRate = myAnimation["Walk"].clip.frameRate;
            // Example: a walk clip authored at 30 fps gets speed 31/30, about 1.03; one at 24 fps
            // gets 31/24, about 1.29.
            float desiredFrameRate = 31;
            float multiplier = desiredFrameRate / curFrameRate;
            myAnimation["Walk"].speed = multiplier;
            
            // The PerfumeBomb clip's frame rate sets one multiplier for all six sabotage clips, so
            // they are treated as sharing that rate; at 30 fps each gets 24/30 = 0.8.
            curFrameRate = myAnimation["PerfumeBomb"].clip.frameRate;
            desiredFrameRate = 24;
            multiplier = desiredFrameRate / curFrameRate;
            myAnimation["PerfumeBomb"].speed = multiplier;
			myAnimation["FireBomb"].speed = multiplier;
			myAnimation["HummerBump"].speed = multiplier;			
			myAnimation["SpotLightSpecial"].speed = multiplier;
			myAnimation["PokerFace"].speed = multiplier;
			myAnimation["DiscoDodgeBalls"].speed = multiplier;
				
		}
	}
	
	public void Walk()
	{
		// Uses a 0.2 s cross-fade; Idle() does the same.
		Walk(0.2f);
	}
	
	public void Walk(float pCrossFadeTime)
	{
        if (!isBeingSabotaged)
        {
            myAnimation.CrossFade("Walk", pCrossFadeTime);
        }
	}
	
	public void Idle()
	{
		Idle(0.2f);
	}
	
	//start at a random frame in the idle
	public void Idle(float pCrossFadeTime)
	{
        if (!isBeingSabotaged)
        {
            myAnimation.CrossFade("Idle", pCrossFadeTime);
            myAnimation["Idle"].time = Random.Range(0.0f, myAnimation["Idle"].length);
        }
	}
	
	public float DoAnimation(string pAnimName)
	{
		StartCoroutine(__DoAnimation(pAnimName));
		// Returned before the coroutine has played anything; it is the clip's own length in
		// seconds, not scaled by the state's speed.
		return myAnimation[pAnimName].length;
	}
	
	IEnumerator __DoAnimation(string pAnimName)
	{
        if (!isBeingSabotaged)
        {
            if (myAnimation.isPlaying)
            {
                myAnimation.Play();
            }
            float animLength = myAnimation[pAnimName].length;
            // Cross-fades over 0.3 s within the clip's own layer, leaving other layers playing.
            myAnimation.CrossFade(pAnimName, 0.3f);
            isAnimating = true;
            // isAnimating, and so IsBusy, clears when the clip reaches 90% of its length, not at
            // its end, or when a hit or star power stops it. While sabotaged nothing plays and
            // isAnimating is left as it was.
            while (myAnimation.IsPlaying(pAnimName) && myAnimation[pAnimName].time < (animLength * 0.9f))
            {
                yield return new WaitForSeconds(0);
            }

            isAnimating = false;
        }
        yield return new WaitForSeconds(0);
	}
    
    /// <summary>
    /// Returns the clip length at once, though the coroutine stops the clip after its first 0.5 s.
    /// </summary>
    public float DoStarPowerAnimation(string pStarPowerName)
    {
        StartCoroutine(__DoStarPowerAnimation(pStarPowerName));
        return myAnimation[pStarPowerName].length;
    }

    IEnumerator __DoStarPowerAnimation(string pStarPowerName)
    {
        // StopAll fades out clips on every layer, not just the star power clip's own layer.
        myAnimation.CrossFade(pStarPowerName, 0.3f, PlayMode.StopAll);
        // Once the clip's time reaches 0.5 s every clip on the component is stopped, so only that
        // opening part is seen.
        while (myAnimation[pStarPowerName].time < 0.5f)
        {
            yield return new WaitForEndOfFrame();
        }

        myAnimation.Stop();
    }
	
	public float DoSabotageAnimation(string pSabotageName)
	{
        curSabotageAnim = pSabotageName;
        // Stopping by name first restarts the sequence from the start when a new hit arrives
        // during an earlier one.
        StopCoroutine("__DoSabotageAnimation");
        StartCoroutine("__DoSabotageAnimation");
        return myAnimation[pSabotageName].length;
	}

    IEnumerator __DoSabotageAnimation()
    {
        isBeingSabotaged = true;
        // StopAll over 0.15 s also cuts walk, idle and any running one-shot.
        myAnimation.CrossFade(curSabotageAnim, 0.15f, PlayMode.StopAll);

        // Waits until the hit clip reaches 90% of its length; a 2 s clip hands over to Recovery at
        // 1.8 s.
        while (myAnimation[curSabotageAnim].time < (myAnimation[curSabotageAnim].length * 0.9f))
        {
            yield return new WaitForEndOfFrame();
        }
        myAnimation.CrossFade("Recovery", 0.1f);
        // CompleteOthers makes Walk start only after Recovery and the other playing clips finish.
        myAnimation.CrossFadeQueued("Walk", 0.2f, QueueMode.CompleteOthers);

        // At 30% of Recovery, for example 0.3 s of a 1 s clip, the hit clip is reset and walk and
        // idle requests are let through again.
        while (myAnimation["Recovery"].time < (myAnimation["Recovery"].length * 0.3f))
        {
            yield return new WaitForEndOfFrame();
        }

        myAnimation.Rewind(curSabotageAnim);
        myAnimation.Stop(curSabotageAnim);
        isBeingSabotaged = false;
        // Keeps the coroutine alive until Recovery reaches 90%, so a hit in that window still
        // stops and restarts it through DoSabotageAnimation.
        while (myAnimation["Recovery"].time < (myAnimation["Recovery"].length * 0.9f))
        {
            yield return new WaitForEndOfFrame();
        }
    }


	public void DoWinAnimation()
	{
        if (!isBeingSabotaged)
        {
            myAnimation.CrossFade("Win", 0.2f, PlayMode.StopAll);
        }
        else
        {
            // The hit stops here, so its coroutine ends and walk and idle are let through again.
            StopCoroutine("__DoSabotageAnimation");
            isBeingSabotaged = false;
            myAnimation.CrossFade("Win", 0.2f, PlayMode.StopAll);
        }

	    // Rewind then Stop takes the six sabotage clips out at once and leaves each at time 0 for
	    // its next play, instead of letting them fade out with the cross-fade.
	    myAnimation.Rewind("PerfumeBomb");
		myAnimation.Rewind("FireBomb");
		myAnimation.Rewind("HummerBump");				
		myAnimation.Rewind("SpotLightSpecial");
		myAnimation.Rewind("PokerFace");
		myAnimation.Rewind("DiscoDodgeBalls");
		myAnimation.Stop("PerfumeBomb");
		myAnimation.Stop("FireBomb");
		myAnimation.Stop("HummerBump");				
		myAnimation.Stop("SpotLightSpecial");
		myAnimation.Stop("PokerFace");
		myAnimation.Stop("DiscoDodgeBalls");
	}


	public void DoLoseAnimation()
	{
        if (!isBeingSabotaged)
        {
            myAnimation.CrossFade("Lose", 0.2f, PlayMode.StopAll);
        }
        else
        {
            // The hit stops here, so its coroutine ends and walk and idle are let through again.
            StopCoroutine("__DoSabotageAnimation");
            isBeingSabotaged = false;
            myAnimation.CrossFade("Lose", 0.2f, PlayMode.StopAll);
        }

	    // Same reset of the six sabotage clips as in DoWinAnimation.
	    myAnimation.Rewind("PerfumeBomb");
		myAnimation.Rewind("FireBomb");
		myAnimation.Rewind("HummerBump");				
		myAnimation.Rewind("SpotLightSpecial");
		myAnimation.Rewind("PokerFace");
		myAnimation.Rewind("DiscoDodgeBalls");
		myAnimation.Stop("PerfumeBomb");
		myAnimation.Stop("FireBomb");
		myAnimation.Stop("HummerBump");				
		myAnimation.Stop("SpotLightSpecial");
		myAnimation.Stop("PokerFace");
		myAnimation.Stop("DiscoDodgeBalls");
	}
}
