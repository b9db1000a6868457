using UnityEngine;

public class QuadControl : MonoBehaviour {

	public float speed;
	// Update is called once per frame
	void Update()
	{
		// Wraps the offset into [0,1), e.g. 2.3 becomes 0.3; sharedMaterial scrolls every renderer
		// using it.
		var offset = Mathf.Repeat(Time.timeSinceLevelLoad * speed, 1);
		GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", new Vector3(0, offset,0));
	}
}
