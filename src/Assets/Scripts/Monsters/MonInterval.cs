/*
 * Loops an idle clip and, after a random wait, cross-fades to an interval clip and back. Two
 * coroutines start each other in turn. If there is no Animation component, the script removes
 * itself.
 */
using UnityEngine;
using System.Collections;

public class AnimationInterval : MonoBehaviour { 
   private Animation anim;
   public AnimationClip clipIdle;
   public AnimationClip clipInterval;
   public Vector2 intervalTimeRandom = new Vector2(1, 2);
   public float crossfadeTime = 0.2f;
   public PlayMode playMode = PlayMode.StopAll;
   
   void Start() {
      anim = GetComponent<Animation>();
      if(anim == null) {
         Destroy(this);
         return;
      }
      anim.Play(clipIdle.name);
      StartCoroutine(waitForPlay());
   }
   
   IEnumerator waitForPlay() {
      // Random.Range on floats picks a wait between x and y, both ends included.
      yield return new WaitForSeconds(Random.Range(intervalTimeRandom.x, intervalTimeRandom.y));
      anim.CrossFade(clipInterval.name, 0.2f, playMode);
      StartCoroutine(waitForIdle());
   }
   
   IEnumerator waitForIdle() {
      // Waits for the interval clip's length minus crossfadeTime, so the fade back to idle begins
      // before the clip ends.
      yield return new WaitForSeconds(clipInterval.length - crossfadeTime);
      anim.CrossFade(clipIdle.name, 0.2f, playMode);
      StartCoroutine(waitForPlay());
   }
}
