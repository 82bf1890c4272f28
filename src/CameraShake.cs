/*
 * Shakes the main camera for a short time after a fixed delay. Shake schedules StartShake, which
 * enables the component, starts the timer and pauses cpv movement. LateUpdate then offsets the
 * camera by two sine waves until the timer runs out.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public static readonly float OFFSET_TIME_SHAKE = 0.25f;
	
	public float maxTimeActive = 0.3f;
	public camera_perspective_view cpv;
	
	private float timeActive;
	
	private Transform mainCamera;
	
	private float xDegres;
	private float yDegres;
	
	public void Awake()
	{
		enabled = false;
		timeActive = 0.0f;
		mainCamera = GameObject.FindWithTag("MainCamera").transform;
	}
	
	public void Start()
	{
		
	}
	
	public void LateUpdate()
	{
		if (Time.timeScale == 0f) {
			return;
		}
		
		// The frame in which the timer runs out still applies its offset; disabling only stops the
		// later LateUpdate calls.
		timeActive -= Time.deltaTime;
		if(timeActive <= 0.0f) {
			enabled = false;
		}
	
		xDegres += 2500.0f * Time.deltaTime;
		yDegres += 4000.0f * Time.deltaTime;
		
		Vector3 pos = mainCamera.position;
		// The factor converts degrees to radians. Each axis moves at most 0.15 per frame, and the
		// offset is added to the camera's current position rather than to a saved base position.
		pos += new Vector3(Mathf.Sin (0.0174532925f * xDegres), Mathf.Sin (0.0174532925f * yDegres)) * 0.15f;
		
		mainCamera.position = pos;
	}
	
	public void Shake()
	{
		Invoke ("StartShake", OFFSET_TIME_SHAKE);
	}
	
	private void StartShake()
	{
		enabled = true;
		timeActive = maxTimeActive;
		if(cpv != null) {
			cpv.pauseMove = true;
		}
	}
}
