/*
 * Rocket bomb view. init resets the rocket and caches shared Spine animations, and StartFlying
 * plays ignition while BuildFlightPath turns a spiral of control points into a sampled cubic
 * Bézier path. DoFlightPath then tweens the rocket along that path, plays the explosion at the
 * target, fires the completion callback and destroys the element at the end of the explosion. With
 * several flyers, only the first waits through ignition, and only the last fires onTakeoff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public sealed class ElementBombFlyerView : ElementBombView
{
	private const float SPEED = 6;
	private const float RADIUS = 2.2f;
	private const float ALTITUDE_SCALE = 1.2f;

	[SerializeField]
	private SkeletonGraphic explosionSkeleton;
	[SerializeField]
	private Transform rocketship;
	[SerializeField]
	private SkeletonGraphic rocketshipSkeleton;

	private Vector3 targetPosition;
	private TweenCallback OnTargetAchieved;

	private List<Vector3> controlPoints = new List<Vector3>();
	private List<Vector3> path = new List<Vector3>();

	/// <summary>
	/// Static fields, so the lookup runs once, on the first init, and every instance reuses the
	/// result.
	/// </summary>
	private static Spine.Animation defeatAnimation;
	private static Spine.Animation flightAnimation;
	private static Spine.Animation ignitionAnimation;
	private static Spine.Animation idleAnimation;

	private Vector3 initialRocketshipPosition;
	private Quaternion initialRocketshipRotation;
	private Vector3 lastPosition;

	private float flightDistance;

	protected override void Awake()
	{
		base.Awake();

		initialRocketshipPosition = rocketship.localPosition;
		initialRocketshipRotation = rocketship.localRotation;
	}

	public override void init(ElementData elementData = default(ElementData))
	{
		if (explosionSkeleton != null)
		{
			if (defeatAnimation == null)
			{
				defeatAnimation = explosionSkeleton.SkeletonData.FindAnimation("end");
			}

			if (flightAnimation == null)
			{
				flightAnimation = explosionSkeleton.SkeletonData.FindAnimation("flying");
			}

			if (ignitionAnimation == null)
			{
				ignitionAnimation = explosionSkeleton.SkeletonData.FindAnimation("start");
			}

			if (idleAnimation == null)
			{
				idleAnimation = explosionSkeleton.SkeletonData.FindAnimation("idle");
			}

			// Resets the rocket to its hidden state (zero scale) and to the pose recorded in
			// Awake; DoFlightPath sets the scale back to one.
			rocketship.localScale = Vector3.zero;
			rocketship.localPosition = initialRocketshipPosition;
			rocketship.localRotation = initialRocketshipRotation;

			explosionSkeleton.transform.localPosition = Vector3.zero;
			explosionSkeleton.transform.SetAsFirstSibling();

			explosionSkeleton.AnimationState.SetAnimation(0, idleAnimation, true);
		}

		base.init(elementData);
	}

	public IEnumerator StartFlying(int flyerIndex, int flyerCount, Vector3 endPosition, TweenCallback onHitNear, TweenCallback onTakeoff, TweenCallback onComplete)
    {
		targetPosition = endPosition;
		OnTargetAchieved = onComplete;

		var ignitionTrack = explosionSkeleton.AnimationState.SetAnimation(0, ignitionAnimation, false);

		StartCoroutine(BuildFlightPath(flyerIndex, flyerCount));

		if (flyerIndex == 0)
        {
			// The first flyer waits until 40% of the ignition animation has played before the near
			// hit, then until 0.44 s of track time; other flyers jump the ignition track to its
			// end.
			yield return new WaitUntil(() => ignitionTrack.TrackTime > ignitionAnimation.Duration * .4f);

			if (onHitNear != null)
				onHitNear.Invoke();

			yield return new WaitUntil(() => ignitionTrack.TrackTime > .44f);
		}
		else
        {
			ignitionTrack.TrackTime = ignitionAnimation.Duration;
		}

		StartCoroutine(DoFlightPath(flyerIndex, flyerCount, onTakeoff));
	}

	private IEnumerator BuildFlightPath(int flyerIndex, int flyerCount)
    {
		yield return null;

		Vector3 flyerPosition = rocketship.position;
		flightDistance = 0;
		Vector3 flyerDirection = (targetPosition - flyerPosition).normalized;

		float angleDelta = Vector3.Angle(flyerDirection, rocketship.rotation * Vector3.up);
		Vector3 cross = Vector3.Cross(flyerDirection, rocketship.rotation * Vector3.up);
		// The sign of the cross product's z gives the angle a direction, so turns to one side are
		// negative.
		angleDelta = cross.z < 0f ? -angleDelta : angleDelta;

		// Adds a full 360° loop when the turn is under 90° or there are several flyers. For
		// example, an angle of 30 with one loop gives bezierAngle 345 and CeilToInt(34.5)+1 = 36
		// segments.
		int coupleLoops = angleDelta < 90f || flyerCount > 1 ? 1 : 0;
		float bezierAngle = angleDelta - 45f + coupleLoops * 360;
		int numControlPoints = Mathf.CeilToInt(bezierAngle / 10f) + 1;

		controlPoints.Add(flyerPosition);

		Vector3 lastPosition = flyerPosition;
		float deltaTime = Time.deltaTime;
		Quaternion deltaRotation = rocketship.rotation;
		float currentRadius = 0;

		// Adds 3n-1 points spaced step degrees apart, rotating by -step about z, with the radius
		// easing toward RADIUS. Together with the start and target points this gives 3n+1 points,
		// which is exactly what n cubic segments need.
		for (float i = 0, j = numControlPoints * 3 - 1, step = bezierAngle / j; i < j; ++i)
		{
			currentRadius = Mathf.Lerp(currentRadius, RADIUS, deltaTime);

			Vector3 controlPoint = flyerPosition + deltaRotation * Vector3.up * (currentRadius);
			controlPoints.Add(controlPoint);
			flightDistance += Vector3.Distance(controlPoint, lastPosition);

			lastPosition = controlPoint;

			deltaRotation *= Quaternion.Euler(0f, 0f, -step);
		}

		controlPoints.Add(targetPosition);
		flightDistance += Vector3.Distance(targetPosition, lastPosition);

		// Samples each segment at t = 1/20 through 20/20, giving 20 points per segment and leaving
		// out the start point.
		for (int i = 0; i < numControlPoints; i++)
		{
			int t = 1;
			int pointIndex = i * 3;
			int numIntervals = 20;

			for(; t <= numIntervals; t++)
            {
				path.Add(Utils.CalculateCubicBezierPoint(controlPoints[pointIndex + 0], controlPoints[pointIndex + 1],
					controlPoints[pointIndex + 2], controlPoints[pointIndex + 3], t / (float)numIntervals));
			}
		}

		controlPoints.Clear();
	}

	private IEnumerator DoFlightPath(int flyerIndex, int flyerCount, TweenCallback onTakeoff)
	{
		rocketshipSkeleton.AnimationState.SetAnimation(0, flightAnimation, true);

		rocketship.localScale = Vector3.one;

		if (flyerIndex > 0)
		{
			// Later flyers wait 0.55 s times (index+1); index 2 waits 1.65 s.
			yield return new WaitForSeconds(.55f * (flyerIndex + 1));
		}

		lastPosition = rocketship.position;
		// Distance is measured along the control points, not the sampled path; 12 units at SPEED 6
		// takes 2 s.
		float duration = flightDistance / SPEED;

		var flight = rocketship.DOPath(path.ToArray(), duration, PathType.Linear, PathMode.Ignore).SetEase(Ease.InQuad).OnUpdate(() =>
		{
			transform.SetAsLastSibling();

			Vector3 direction = (rocketship.position - lastPosition).normalized;
			rocketship.rotation = Quaternion.LookRotation(Vector3.forward, direction);
			lastPosition = rocketship.position;
		}).OnComplete(() =>
		{
			path.Clear();
		});

		// Only the last flyer schedules onTakeoff, 0.1 s after this call.
		if (flyerIndex + 1 == flyerCount)
		{
			DOTween.Sequence()
				.AppendCallback(onTakeoff)
				.PrependInterval(.1f);
		}		

		Vector3 defaultScale = rocketship.localScale;
		Vector3 topScale = defaultScale * ALTITUDE_SCALE;
		// Scale rises to 1.2 over the first quarter, holds, and returns over the last quarter.
		float upDuration = duration / 4;
		float downDuration = duration / 4;

		// size animation
		DOTween.Sequence()
			.Append(rocketship.DOScale(topScale, upDuration))
			.AppendInterval(duration - upDuration - downDuration)
			.Append(rocketship.DOScale(defaultScale, downDuration));

		yield return new WaitWhile(() => flight.IsPlaying());
		
		explosionSkeleton.transform.position = targetPosition;
		explosionSkeleton.transform.localPosition -= initialRocketshipPosition;
		explosionSkeleton.transform.SetAsLastSibling();

		var defeatTrack = explosionSkeleton.AnimationState.SetAnimation(0, defeatAnimation, false);

		// Destruction waits for the animation's Complete event, but the rocket shrinks at 25% and
		// OnTargetAchieved fires at 60% of the explosion.
		if (defeatTrack != null)
		{
			defeatTrack.Complete += (track) =>
			{
				startDestroying();

				rocketship.localScale = Vector3.zero;
			};

			yield return new WaitUntil(() => defeatTrack.TrackTime > defeatAnimation.Duration * .25f);

			rocketship.DOScale(Vector3.zero, 0);

			yield return new WaitUntil(() => defeatTrack.TrackTime > defeatAnimation.Duration * .6f);

			if (OnTargetAchieved != null)
				OnTargetAchieved();
		}
    }
}
