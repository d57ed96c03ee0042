/*
 * Logs a racer info event through LogEvent on start and keeps a last position that Update
 * refreshes once the racer has moved more than DistanceThreshold units away from it.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventLog;


public class RacerLogger : MonoBehaviour
{
	
	private RacerBase Racerbase;
	
	public float LogInterval = 0.5f;
	
	public float DistanceThreshold = 50.0f;
	
	
	
	private Vector3 lastPos = new Vector3();
	
	/// <summary>
	/// Start de instance.
	/// </summary>
	void Start()
	{
		if ( Racerbase == null )
		{
			Racerbase = GetComponent<RacerBase>();	
		}
		
		LogEvent(new RacerInfoEvent(Racerbase));
		
		EventLogUpdate();
	}
	
	/// <summary>
	/// Update the instance.
	/// </summary>
	void Update()
	{
		// E.g. with threshold 50, a move of 51 units refreshes lastPos.
		if(Vector3.Distance(lastPos, transform.position) > DistanceThreshold ) 
		{
			EventLogUpdate();
		}
	}
	
	private void EventLogUpdate()
	{
		
		lastPos = transform.position;
	}
	
	public void LogEvent( ILoggableEvent evt )
	{
	}
}
