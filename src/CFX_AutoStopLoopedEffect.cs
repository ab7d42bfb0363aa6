/*
 * Counts effectDuration seconds from each enable, then stops the particle system and its children
 * and disables any CFX_Demo_Translate so the object stops moving.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	
	float d;
	
	void OnEnable()
	{
		d = effectDuration;
	}
	
	void Update()
	{
		if( d > 0 )
		{
			d -= Time.deltaTime;
			if( d <= 0 )
			{
				GetComponent<ParticleSystem>().Stop(true);
				CFX_Demo_Translate tr = gameObject.GetComponent<CFX_Demo_Translate>();
				if( tr != null )
					tr.enabled = false;
			}
		}
	}
}
