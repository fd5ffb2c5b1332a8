/*
 * Moves its object down the world y axis at speed units per second and logs the name of anything
 * it collides with.
 */
using UnityEngine;

public class TestController : MonoBehaviour
{
	public float speed;

	private void OnCollisionEnter2D(Collision2D collision)
	{
		Debug.Log(collision.gameObject.name);
	}

	// Update is called once per frame
	private void Update()
	{
		var newY = this.transform.position.y - speed * Time.deltaTime;
		var newPosition = new Vector3(this.transform.position.x, newY, this.transform.position.z);
		this.transform.position = newPosition;
	}
}
