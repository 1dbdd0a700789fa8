/*
 * Base bomb behaviour that caches the object's Rune and Bomb components at Start.
 */
using UnityEngine;

public class SpecialBomb : MonoBehaviour {

    public Rune rune;
    public Bomb bomb;
	
	public virtual void Start(){
        rune = GetComponent<Rune>();
        bomb = GetComponent<Bomb>();
	}

    public virtual void OnDestroy() {

    }

}
