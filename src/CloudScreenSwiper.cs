/*
 * Runs a cloud transition over a set of tweened objects. Initialize hides them at their start
 * positions, and IntroSequence shows them and tweens them to their end positions. After introTime
 * plus holdTime, the outro waits for IsOutroAllowed and then tweens them back. Callers poll
 * IsIntroFinished and IsOutroFinished to know when each half is done; this class only ever moves
 * those flags from false to true.
 */
using UnityEngine;
using System.Collections;

public class CloudScreenSwiper : MonoBehaviour {

  public SimpleTweenAnimation[] tweenObjects;
  public float introTime = 1f;
  public float holdTime = 0.5f;
  public float outroTime = 1f;
	private bool _isIntroFinished;
  private bool _isOutroFinished;
  private bool _isOutroAllowed;

  public bool IsIntroFinished {
    get { return _isIntroFinished; }
  }

  public bool IsOutroFinished {
    get { return _isOutroFinished; }
  }
  
  public bool IsOutroAllowed {
    get { return _isOutroAllowed; }
    set { _isOutroAllowed = value; }
  }
	
  public void Initialize() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      // Initialize sets each tween's duration to introTime only; outroTime sets the outro's wait,
      // not the return tween's length.
      tweenObjects[i].tweenTime = introTime;
      tweenObjects[i].transform.localPosition = tweenObjects[i].startPos;
      tweenObjects[i].gameObject.SetActive(false);
    }
  }

  public void SetAllTweenObjectsStartPosAsCurrent() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].startPos = tweenObjects[i].transform.localPosition;
    }
  }

  public void SetAllTweenObjectsEndPosAsCurrent() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].endPos = tweenObjects[i].transform.localPosition;
    }
  }

  public void MoveObjectsToTheirStart() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].transform.localPosition = tweenObjects[i].startPos;
    }
  }

  public void MoveObjectsToTheirEnd() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].transform.localPosition = tweenObjects[i].endPos;
    }
  }

  public void IntroSequence() {
    StartCoroutine(__IntroSequence());
  }

  private IEnumerator __IntroSequence() {
    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].gameObject.SetActive(true);
      tweenObjects[i].TweenToEnd();
    }

    // The intro flag is raised after the full introTime wait, not when each tween reports
    // completion.
    yield return new WaitForSeconds(introTime);
    _isIntroFinished = true;

    yield return new WaitForSeconds(holdTime);
		
    OutroSequence();
  }

  public void OutroSequence() {
    StartCoroutine(__OutroSequence());
  }

  private IEnumerator __OutroSequence() {
    // Polls once per frame until some caller sets IsOutroAllowed, so the clouds stay in place for
    // as long as the outro is withheld.
    while (!_isOutroAllowed) {
      yield return new WaitForEndOfFrame();
    }

    for (int i = 0; i < tweenObjects.Length; i++) {
      tweenObjects[i].TweenToStart();
    }

    yield return new WaitForSeconds(outroTime);
		
    _isOutroFinished = true;
  }
}
