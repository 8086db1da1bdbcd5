using UnityEngine;

public class Propeller : MonoBehaviour {
	private Transform myTransform;
	private Transform playerTransform;
	// Use this for initialization
	void Start () {
	
	}

	public void Init(Transform pTransform)
	{
		myTransform = transform;
		myTransform.localScale = Vector3.one;
		playerTransform = pTransform;
		// Init must run before the first Update, because it sets myTransform. The object destroys
		// itself two seconds later.
		Destroy(gameObject, 2f);
	}

	// Update is called once per frame
	void Update () {
		myTransform.Translate(playerTransform.forward * Time.deltaTime * 25);
	}
}
