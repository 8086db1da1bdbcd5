/*
 * A projectile that does nothing until Throw detaches it and fixes the thrower's forward as its
 * direction. It then flies at speed until lifeTime destroys it. On touching a living Enemy it
 * deals its damage once and destroys itself.
 */
using UnityEngine;

public class Fireball : MonoBehaviour
{
	public float speed = 60.0f;
	public float lifeTime = 3.0f;

	private Transform myTransform;
	private Vector3 direction;
	private int damage;
	private bool isThrown;

	void Update()
	{
		if(isThrown)
		{
			myTransform.position += direction * speed * Time.deltaTime;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		if(isThrown && enemy != null && enemy.State != Constants.EnemyState.kEnemyDead)
		{
			isThrown = false;
			enemy.ApplyDamage(damage);
			Destroy(gameObject);
		}
	}

	public void Throw(Transform thrower, int damage)
	{
		myTransform = transform;
		myTransform.parent = null;
		direction = thrower.forward;
		this.damage = damage;
		isThrown = true;
		Destroy(gameObject, lifeTime);
	}
}
