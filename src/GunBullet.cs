/*
 * Moves a bullet from a start point to an end point, either by per-frame linear interpolation in
 * LateUpdate or, with the two-argument InitBullet, by a two-second linear HOTween tween.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GunBullet : Bullet {
	public Vector3 startPos ;
	public Vector3 endPos ;
	private float startTime;
	private float length;

	public GameObject effect;

	void Start ()
	{
		
	}

	/// <summary>
	/// Records the launch time and path length that LateUpdate uses to work out how far along the
	/// path the bullet is.
	/// </summary>
	public void	InitBullet(Vector3 sPos,Vector3 ePos,float speed)
	{
		startTime = Time.time;
		startPos = sPos;
		endPos = ePos;
		this.speed = speed;
		length = Vector3.Distance(startPos, endPos);

	}
	public void	InitBullet(Vector3 sPos,Vector3 ePos)
	{
		// The tween moves this bullet, so LateUpdate's own flight is switched off.
		enabled = false;
		HOTween.Init();
		TweenParms tp = new TweenParms();
		tp.Prop("position", ePos); //目标位置
		tp.Ease(EaseType.Linear); //线性
		tp.OnComplete(OnArrive); //回调事件
		HOTween.To(this.transform, 2, tp);   //tp 动画参数

	}
	void OnArrive()
	{
		Debug.Log("OnArrive");
	}
	void LateUpdate()
	{

		float distCovered = (Time.time - startTime) * speed;
		// A zero length would divide by zero; the tiny floor makes the fraction pass 1 almost at
		// once.
		if(length == 0)
		{
			length = 0.0001f;
		}
		float fractionOfJourney = distCovered / length;
		transform.position = Vector3.Lerp(startPos, endPos,fractionOfJourney);

		// Vector3.Lerp clamps the fraction at 1, so once the distance covered reaches the length,
		// the position matches endPos and the bullet is destroyed.
		if(transform.position == endPos)
		{
			Destroy(gameObject);
		}
	}

}
