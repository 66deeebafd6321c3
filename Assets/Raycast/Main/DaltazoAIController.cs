/*
 * Drives a sprite that wanders left and right by itself. Each frame it moves along the current
 * direction. While in the MOVING state it picks a new random direction whenever a countdown runs
 * out. It then clamps its position to the camera viewport, and reaching the LeftBorder or
 * RightBorder objects reverses its direction. Its speed adds the current level's speed from the
 * LevelGenerator, so GetReferences must run before speed is set in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class DaltazoAIController : MonoBehaviour
{
	public MoveState moveState;
	public AIState behaviourState;
	
	private Animator anim;
	private GameObject cam;
	
	private float speed;
	private float countTimer;
	private int rndState;
	private float rndTime;
	
	private float leftBorder;
	private float rightBorder;
	private float topBorder;
	private float botBorder;
	
	private Level currLevel;
	
	private GameObject leftBorderPrefab;
	private GameObject rightBorderPrefab;
	
	private LevelGenerator levelGen;
	
	public virtual void Awake()
	{
	}

	public virtual void Start ()
	{
		GetReferences();
		
		ChangeBehaviour(AIState.MOVING);
		
		// A base of 60 plus the level bonus; for example, a level speed of 20 gives 80, so a 0.05
		// axis step moves 4 units per second.
		speed = 60.0f + currLevel.speed;
		// Integer Range excludes its upper bound, so this yields 0 or 1, matching the two cases in
		// MoveDaltazo.
		rndState = UnityEngine.Random.Range(0, 2);
		rndTime = UnityEngine.Random.Range(1.0f, 3.0f);
		
		// These are viewport fractions: x is kept within 0.04–0.95 of the screen width and y
		// within 0.05–0.95 of its height.
		leftBorder = 0.04f;
		rightBorder = 0.95f;
		topBorder = 0.95f;
		botBorder = 0.05f;
	}
	
	public virtual void GetReferences()
    {
		anim = (Animator)gameObject.GetComponent(typeof(Animator));
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		
		leftBorderPrefab = GameObject.Find("LeftBorder");
		rightBorderPrefab = GameObject.Find("RightBorder");
		
		levelGen = (LevelGenerator)GameObject.Find("LevelGenerator").GetComponent(typeof(LevelGenerator));
		currLevel = levelGen.GetCurrentLevel();
   	}
	
	public virtual void Update ()
	{	
		// The step uses the direction held from earlier frames, so a direction picked in
		// BeginActivity takes effect next frame, and the clamp then corrects any overshoot from
		// this frame's step.
		CheckMovingState();
		
		BeginActivity();
		
		ClampDaltazoToScreen();
	}
	
	public virtual void BeginActivity()
	{
		switch(behaviourState)
		{
		case AIState.IDLE:
			break;
		case AIState.MOVING:
			MoveDaltazo();
			break;
		case AIState.DEAD:
			break;
		}
	}
	
	public virtual void CheckMovingState()
	{
		switch(moveState)
		{
			case MoveState.LEFT:
				MoveLeftRight(-0.05f);
				break;
			case MoveState.RIGHT:
				MoveLeftRight(0.05f);
				break;
		}
	}
	
	
	public virtual void MoveDaltazo()
	{
		anim.enabled = true;
		if(Timer(rndTime))
		{
			rndState = UnityEngine.Random.Range(0, 2);
			switch(rndState)
			{
			case 0:
				ChangeMoveState(MoveState.RIGHT);
				break;
			case 1:
				ChangeMoveState(MoveState.LEFT);
				break;
			}
			rndTime = UnityEngine.Random.Range(0.5f, 2.5f);
		}
	}
	
	public virtual void ChangeBehaviour(AIState state)
	{	
		behaviourState = state;
	}
	
	public virtual void ChangeMoveState(MoveState state)
	{
		moveState = state;
	}
	
	public virtual void MoveLeftRight(float axis)
	{	
		transform.Translate(axis * Time.deltaTime * speed, 0, 0);
	}
	
	public virtual void MoveUpDown(float axis)
	{
		transform.Translate(0, axis * Time.deltaTime * speed, 0);
	}
	
	public virtual void ClampDaltazoToScreen()
	{
		Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
		
		viewPos.x = Mathf.Clamp(viewPos.x, leftBorder, rightBorder);
		viewPos.y = Mathf.Clamp(viewPos.y, botBorder, topBorder);
		
		transform.position = Camera.main.ViewportToWorldPoint(viewPos);
		
		// The border objects are checked after clamping, so the direction reverses at them even
		// when they lie inside the viewport limits.
		if(transform.position.x <= leftBorderPrefab.transform.position.x)	
			moveState = MoveState.RIGHT;
		
		else if(transform.position.x >= rightBorderPrefab.transform.position.x)
			moveState = MoveState.LEFT;
	}
	
	/// <summary>
	/// A countdown kept in countTimer: a zero value arms it with time, later calls subtract
	/// deltaTime, and once the value is at or below zero the next call resets it to zero and
	/// returns true. Because zero also means unarmed, the call after firing re-arms it with the new
	/// rndTime.
	/// </summary>
	public virtual bool Timer(float time)
	{
		if(countTimer == 0) 
			countTimer = time;
		else if(countTimer <= 0)
		{
			countTimer = 0;
			return true;
		}
		else
		{
			countTimer -= Time.deltaTime;
		}
		return false;
	}
	
	public virtual void Main() {}
}

[Serializable]
public enum AIState
{
	IDLE,
	MOVING,
	DEAD
}

[Serializable]
public enum MoveState
{
	LEFT,
	RIGHT
}
