// Stand-in for the magic effects pack's EffectSettings (Asset Store plug-in): the projectile flies to its Target.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
	public GameObject Target;
	public float MoveSpeed = 10f;

	bool arrived;

	void Start()
	{
		Destroy(gameObject, 4f); // the effect's deactivate delay
	}

	void Update()
	{
		if (Target == null || arrived) return;
		Vector3 target = Target.transform.position;
		transform.position = Vector3.MoveTowards(transform.position, target, MoveSpeed * Time.deltaTime);
		if ((transform.position - target).sqrMagnitude < 0.0001f)
		{
			arrived = true;
			Destroy(gameObject, 1f); // its life after the hit
		}
	}
}
