using UnityEngine;

public class DestroyEvent_HeroKnight : MonoBehaviour {

	// Called from end of animation event
	public void destroyEvent()
	{
		// Removes the whole GameObject, children included.
		GameObject.Destroy(gameObject);
	}
}
