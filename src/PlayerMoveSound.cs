/*
 * Plays player movement sounds. PlayIsGrounded plays land or jump, and neither restarts while it
 * is still playing. While moving, each physics step watches the two Grounder legs' OnGrounded
 * values and plays a random footstep when either falls after being above 0.7.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class PlayerMoveSound : MonoBehaviour 
{
	private static PlayerMoveSound _instance;
	public static PlayerMoveSound instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PlayerMoveSound>();
			}
			return _instance;
		}
	}

	public Grounder grounder;

	public MySound sndJump;
	public MySound sndLand;

	public bool isMove;
	public bool isWalk = true;
	public MySound sndStep;

	float lastOnGrounded0;
	float lastOnGrounded1;


	public void PlayIsGrounded(bool value)
	{
		if (value) 
		{
			if (!sndLand.isPlaying)
				sndLand.play();
		} 
		else 
		{
			if (!sndJump.isPlaying)
				sndJump.play();
		}
	}

	public void SetIsMove(bool value)
	{
		// Setting the same value again changes nothing.
		if (isMove == value)
			return;

		isMove = value;
	}

	public void SetIsWalk(bool value)
	{
		isWalk = value;
	}

	void FixedUpdate()
	{
		if (isMove && UseGrounder())
		{
			// Example: leg 0 was 0.9 last step and is 0.6 now, so it counts as a step.
			if ((grounder.solver.legs[0].OnGrounded < lastOnGrounded0 && 
			     lastOnGrounded0 > 0.7) ||
			    (grounder.solver.legs[1].OnGrounded < lastOnGrounded1 && 
			     lastOnGrounded1 > 0.7))
			{
				if (sndStep != null)
				if (!sndStep.isPlaying)
					sndStep.playRandom();
			}
			
			// Stored only while moving, so after a stop the first moving step compares against
			// values from before the stop.
			lastOnGrounded0 = grounder.solver.legs[0].OnGrounded;
			lastOnGrounded1 = grounder.solver.legs[1].OnGrounded;
		}
	}

	/// <summary>
	/// using Grounder
	/// </summary>
	private bool UseGrounder()
	{
		// Indexing legs[0] and legs[1] assumes the solver has at least two legs.
		return grounder != null && grounder.enabled && grounder.solver != null
			&& grounder.solver.legs[0] != null && grounder.solver.legs[1] != null;
	}


}
