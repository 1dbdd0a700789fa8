/*
 * Spawns copies of prefabs from the Effects array as children of this object and removes each copy
 * once its lifetime runs out. StartEffect instantiates the chosen prefab, zeroes its local
 * rotation and position, and records it with the lifetime that EffectManager gives. Update counts
 * each recorded lifetime down by frame time and destroys the copy when the lifetime reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimEventForEffects : MonoBehaviour {
    public GameObject[] Effects;
    private Animation myAnimComp;
    private List<EffectWithLifeTime> myCreatedEffect = new List<EffectWithLifeTime>();

    /// <summary>
    /// Pairs a spawned instance with its remaining seconds; because this is a class held by
    /// reference, Update can decrement LeftLifeTime in place inside the list.
    /// </summary>
    [System.Serializable]
    public class EffectWithLifeTime
    {
        public GameObject Effect;
        public float LeftLifeTime;

        public EffectWithLifeTime(GameObject effect, float lifeTime)
        {
            Effect = effect;
            LeftLifeTime = lifeTime;
        }
    }

	// Use this for initialization
	void Start () {
        if (myAnimComp == null)
        {
            myAnimComp = GetComponent<Animation>();
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (myCreatedEffect.Count == 0)
            return;
 
        // A lifetime of 1.0 lasts about one second of frames. Removing an expired entry shifts
        // later entries down, so i is decremented to revisit the same slot instead of skipping
        // one.
        for (int i = 0; i < myCreatedEffect.Count; i++)
        {
            myCreatedEffect[i].LeftLifeTime -= Time.deltaTime;

            if (myCreatedEffect[i].LeftLifeTime > 0)
                continue;

            Destroy(myCreatedEffect[i].Effect);
            myCreatedEffect.RemoveAt(i);
            i--;
        }
	}

    public void StartEffect(int index = 0)
    {
        if (Effects == null)
        {
            ZENTATROLogger.Log("Effects hasn't been set");
            return;
        }

        if (index >= Effects.Length || index < 0)
        {
            ZENTATROLogger.Log("Given index is out of range");
            return;
        }

        GameObject copyOfPrefab = (GameObject)Instantiate(Effects[index]);
        // The copy is moved to this object's layer so that it draws with the object it is attached
        // to.
        NGUITools.SetLayer(copyOfPrefab, gameObject.layer);
        copyOfPrefab.transform.parent = transform;
        copyOfPrefab.transform.localEulerAngles = Vector3.zero;
        copyOfPrefab.transform.localPosition = Vector3.zero;
        
        myCreatedEffect.Add(new EffectWithLifeTime(copyOfPrefab, EffectManager.GetEffectLifeTime(copyOfPrefab)));
    }
}
