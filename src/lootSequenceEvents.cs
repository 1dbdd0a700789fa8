/*
 * Clones particle effect prefabs into the scene and removes them when the sequence ends. Each Play
 * method instantiates one assigned prefab and parents the clone under one of six anchor objects.
 * EndAnimation destroys every child of those same anchors, so clones and anything else placed
 * under them are cleared together. PlayLucky spawns nothing unless SetLucky(true) was called
 * first. Update hides the tap-to-continue label once the "Take 001" clip reaches a fixed time.
 */
using UnityEngine;

public class lootSequenceEvents : MonoBehaviour {


	public ParticleSystem effect_boxShine1;
	public ParticleSystem effect_boxShine2;
	public ParticleSystem effect_boxShine3;
	public ParticleSystem effect_cloudBig;
	public ParticleSystem effect_fallDown;
	public ParticleSystem effect_fallDown1;
	public ParticleSystem effect_landing;
	public ParticleSystem effect_lensFlare;
	public ParticleSystem effect_shootKey;
	public ParticleSystem effect_sonicBoom1;
	public ParticleSystem effect_sonicBoom2;
	public ParticleSystem effect_keyspark;
	public ParticleSystem effect_smoke001;
	public ParticleSystem effect_smoke002;
	public ParticleSystem effect_smoke003;
	public ParticleSystem effect_lucky;

	public GameObject effectParent;
	public GameObject smoke001Parent;
	public GameObject smoke002Parent;
	public GameObject smoke003Parent;
	public GameObject linkedEffectParent;
	public GameObject luckyParent;
	public UILabel labelTaptoContinue;

	private Animation lootAnimation;
	/// <summary>
	/// Gates PlayLucky; starts false and changes only through SetLucky.
	/// </summary>
	private bool IsLucky = false;

	/// <summary>
	/// Clip time in seconds for "Take 001". At a time of 11.0 or later, while the clip plays, the
	/// label is disabled and nothing in this class enables it again.
	/// </summary>
	private float AnimationSkipTime = 11f;

	public void Start()
	{
		// Cached from the same GameObject; stays null if there is no Animation component, and
		// Update then does nothing.
		lootAnimation = gameObject.GetComponent<Animation> ();
	}

	public void Update()
	{
		// The label is hidden only while the clip is playing and only if a label is assigned, so a
		// stopped clip past the threshold leaves the label as it is.
		if(lootAnimation != null && lootAnimation.isPlaying && lootAnimation["Take 001"].time >= AnimationSkipTime && labelTaptoContinue != null)
		{
			labelTaptoContinue.enabled = false;
		}
	}
	public void PlayLucky() {
		if (effect_lucky == null)
			return;
		// Both guards return silently, so a missing prefab or an unset flag simply skips the
		// effect.
		if (!IsLucky)
			return;
		ParticleSystem particle = (Instantiate (effect_lucky) as ParticleSystem);
		particle.transform.parent = luckyParent.transform;
		// Assigning a parent keeps the clone's world position, so this reset is what moves it onto
		// the anchor's origin.
		particle.transform.localPosition = Vector3.zero;
	}

	public void PlayKeyspark() {
		ParticleSystem particle = (Instantiate (effect_keyspark) as ParticleSystem);
		particle.transform.parent = linkedEffectParent.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	public void PlaySmoke1() {
		ParticleSystem particle = (Instantiate (effect_smoke001) as ParticleSystem);
		particle.transform.parent = smoke001Parent.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	public void PlaySmoke2() {
		ParticleSystem particle = (Instantiate (effect_smoke002) as ParticleSystem);
		particle.transform.parent = smoke002Parent.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	public void PlaySmoke3() {
		ParticleSystem particle = (Instantiate (effect_smoke003) as ParticleSystem);
		particle.transform.parent = smoke003Parent.transform;
		particle.transform.localPosition = Vector3.zero;
	}
	/* PLARTICLE EFFECT FUNCTIONS */
	public void PlayBoxShine1()
	{
		ParticleSystem particle = (Instantiate(effect_boxShine1) as ParticleSystem);
		// Unlike the smoke, key spark and lucky effects, these clones keep the world position they
		// were instantiated at and are only grouped under effectParent for cleanup.
		particle.transform.parent = effectParent.transform;
	}
	public void PlayBoxShine2()
	{
		ParticleSystem particle = (Instantiate(effect_boxShine2) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayBoxShine3()
	{
		ParticleSystem particle = (Instantiate(effect_boxShine3) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayCloudBig()
	{
		ParticleSystem particle = (Instantiate(effect_cloudBig) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayFallDown()
	{
		ParticleSystem particle = (Instantiate(effect_fallDown) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayFallDown1()
	{
		ParticleSystem particle = (Instantiate(effect_fallDown1) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayLanding()
	{
		ParticleSystem particle = (Instantiate(effect_landing) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlaylensFlare()
	{
		ParticleSystem particle = (Instantiate(effect_lensFlare) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlayShootKey()
	{
		ParticleSystem particle = (Instantiate(effect_shootKey) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlaySonicBoom1()
	{
		ParticleSystem particle = (Instantiate(effect_sonicBoom1) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}
	public void PlaySonicBoom2()
	{
		ParticleSystem particle = (Instantiate(effect_sonicBoom2) as ParticleSystem);
		particle.transform.parent = effectParent.transform;
	}

	public void EndAnimation()
	{
		// Destroy is deferred to the end of the frame, so childCount stays the same during each
		// loop and the index walk reaches every child. For example, with 3 children, indices 0, 1
		// and 2 are all destroyed.
		for(int i = 0; i < effectParent.transform.childCount; i++)
		{
			Destroy(effectParent.transform.GetChild(i).gameObject);
		}
		for(int i = 0; i < smoke001Parent.transform.childCount; i++)
		{
			Destroy(smoke001Parent.transform.GetChild(i).gameObject);
		}
		for(int i = 0; i < smoke002Parent.transform.childCount; i++)
		{
			Destroy(smoke002Parent.transform.GetChild(i).gameObject);
		}
		for(int i = 0; i < smoke003Parent.transform.childCount; i++)
		{
			Destroy(smoke003Parent.transform.GetChild(i).gameObject);
		}
		for(int i = 0; i < linkedEffectParent.transform.childCount; i++)
		{
			Destroy(linkedEffectParent.transform.GetChild(i).gameObject);
		}
		for(int i = 0; i < luckyParent.transform.childCount; i++)
		{
			Destroy(luckyParent.transform.GetChild(i).gameObject);
		}
	}

	public void SetLucky(bool lucky)
	{
		this.IsLucky = lucky;
	}

	public void SetLabel(UILabel label)
	{
		// Update checks this field every frame, so the new label is the one hidden after the
		// threshold.
		this.labelTaptoContinue = label;
	}
}
