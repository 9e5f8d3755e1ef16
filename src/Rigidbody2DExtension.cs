/*
 * Pushes a 2D body away from a point, scaled linearly down to zero at the radius; the second
 * overload adds a separate upward push.
 */
using UnityEngine;

public static class Rigidbody2DExtension
{
	public static void AddExplosionForce(
		this Rigidbody2D body,
		float explosionForce,
		Vector3 explosionPosition,
		float explosionRadius
	) {
		Vector3 explosionDistance = body.transform.position - explosionPosition;
		// Radius 10 at distance 4 gives 0.6; beyond the radius the multiple turns negative and the
		// force points toward the centre, and at zero distance normalized yields no force.
		float multiple = 1.0f - explosionDistance.magnitude / explosionRadius;
		Vector3 explosion = explosionDistance.normalized * explosionForce * multiple;
		body.AddForce(explosion);
	}

	public static void AddExplosionForce(
		this Rigidbody2D body,
		float explosionForce,
		Vector3 explosionPosition,
		float explosionRadius,
		float upliftModifier
	) {
		Vector3 explosionDistance = body.transform.position - explosionPosition;
		float multiple = 1.0f - explosionDistance.magnitude / explosionRadius;
		Vector3 explosion = explosionDistance.normalized * explosionForce * multiple;
		body.AddForce(explosion);

		// This factor ignores the body's distance and depends only on upliftModifier relative to
		// the radius.
		multiple = 1.0f - upliftModifier / explosionRadius;
		Vector3 uplift = Vector2.up * explosionForce * multiple;
		body.AddForce(uplift);
	}
}
