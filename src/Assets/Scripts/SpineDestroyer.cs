/*
 * Removes a Spine graphic once its first animation ends. Start divides that animation's duration
 * by the time scale and passes the result to a coroutine. The coroutine spawns an optional
 * particle, waits that long, spawns an optional later particle and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class SpineDestroyer : MonoBehaviour {

    public SkeletonGraphic skeletonGraphic;

    public GameObject prefabParticle;
    public GameObject prefabAfterParticle;
    // Use this for initialization
    void Start () {
		// A 2-second animation at timeScale 0.5 gives a 4-second wait; a timeScale of zero makes
		// the wait infinite.
		StartCoroutine("Destroy", skeletonGraphic.SkeletonDataAsset.GetSkeletonData(true).Animations.Items[0].Duration / skeletonGraphic.timeScale);
	}

	IEnumerator Destroy(float delay)
	{
        //NOTE: 스파인 파티클 생성
        if(prefabParticle != null) {
            var goParicle = Instantiate(prefabParticle, transform.parent);
            // The particle shares this object's parent and local position, offset by -400 in z,
            // and is moved to the last sibling so it draws above the others.
            goParicle.transform.localPosition = transform.localPosition + new Vector3(0, 0, -400);

            goParicle.transform.SetAsLastSibling();
        }

		yield return new WaitForSeconds(delay);
        //나중에 뜨는 파티클  
        if (prefabAfterParticle != null)
        {
            var goParicle = Instantiate(prefabAfterParticle, transform.parent);
            goParicle.transform.localPosition = transform.localPosition + new Vector3(0, 0, -400);

            goParicle.transform.SetAsLastSibling();
        }

		Destroy(gameObject);
	}
}
