/*
 * Moves this object's camera between three poses indexed by the CAMERA_ constants, whose starting
 * positions, rotations and fields of view are copied in Start from this camera and the two
 * reference cameras. SetCamera and ResetTo first save the current pose into the slot of the mode
 * being left, so returning to that mode restores it, while ResetTo jumps to the original pose.
 * Update only acts while a shake is running, and Rotate turns the camera in place.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	public const int CAMERA_MAIN = 0;
	public const int CAMERA_MOBILE = 1;
	public const int CAMERA_OVERVIEW = 2;
	
	public Camera mobileCamera;
	public Camera overviewCamera;
	
	/// <summary>
	/// Starts at 0, CAMERA_MAIN. A mode outside 0-2 passed to SetCamera or ResetTo indexes past the
	/// three-entry arrays and throws IndexOutOfRangeException.
	/// </summary>
	private int cameraMode;
	private Vector3[] origPosition = new Vector3[3];
	private Quaternion[] origRotation = new Quaternion[3];
	private float[] origFOV = new float[3];
	
	private Vector3[] curPosition = new Vector3[3];
	private Quaternion[] curRotation = new Quaternion[3];
	
	// Use this for initialization
	void Start () {
		this.curPosition[0] = origPosition[0] = this.transform.position;
		this.curRotation[0] = origRotation[0] = this.transform.rotation;
		this.origFOV[0] = this.camera.fieldOfView;

		this.curPosition[1] = origPosition[1] = this.mobileCamera.transform.position;
		this.curRotation[1] = origRotation[1] = this.mobileCamera.transform.rotation;
		this.origFOV[1] = this.mobileCamera.fieldOfView;

		this.curPosition[2] = origPosition[2] = this.overviewCamera.transform.position;
		this.curRotation[2] = origRotation[2] = this.overviewCamera.transform.rotation;
		this.origFOV[2] = this.overviewCamera.fieldOfView;
	}
	
	private bool rotate = false;
	
	// Update is called once per frame
	void Update () {
		if (shake_intensity > 0){
			// The jitter is centered on the original pose of the current mode, not on curPosition.
			// An intensity of 0.05 falling by 0.01 per frame gives about five frames of shaking,
			// after which the camera is set back to that original pose.
			camera.transform.position = origPosition[this.cameraMode] + Random.insideUnitSphere * shake_intensity;
			camera.transform.rotation = new Quaternion(origRotation[this.cameraMode].x + Random.Range(-shake_intensity,shake_intensity) * .2f,
				origRotation[this.cameraMode].y + Random.Range(-shake_intensity,shake_intensity) * .2f,
				origRotation[this.cameraMode].z + Random.Range(-shake_intensity,shake_intensity) * .2f,
				origRotation[this.cameraMode].w + Random.Range(-shake_intensity,shake_intensity) * .2f);
			shake_intensity -= shake_decay;
			if (shake_intensity <= 0)
			{
	            camera.transform.rotation = origRotation[this.cameraMode];
	            camera.transform.position = origPosition[this.cameraMode];
			}
        }
	}
	
	public void SetCamera (int cameraMode)
	{
		// The pose is saved before the same-mode check, so calling with the current mode only
		// records where the camera is.
		this.curPosition[this.cameraMode] = this.transform.position;
		this.curRotation[this.cameraMode] = this.transform.rotation;
		
		if (this.cameraMode == cameraMode)
		{
			return;
		}
		this.cameraMode = cameraMode;
		
		camera.transform.position = curPosition[cameraMode];
		camera.transform.rotation = curRotation[cameraMode];
		// The field of view always comes from the original values; only position and rotation are
		// remembered per mode.
		this.camera.fieldOfView = origFOV[cameraMode];
	}
	
	public int GetCamera ()
	{
		return this.cameraMode;
	}
	
	public void ResetTo (int cameraMode)
	{
		this.curPosition[this.cameraMode] = this.transform.position;
		this.curRotation[this.cameraMode] = this.transform.rotation;
		this.cameraMode = cameraMode;

		camera.transform.position = origPosition[cameraMode];
		camera.transform.rotation = origRotation[cameraMode];
		this.camera.fieldOfView = origFOV[cameraMode];
	}

	public void Reset ()
	{
		this.ResetTo (this.cameraMode);
	}
	
	float shake_decay;
	float shake_intensity;
	
	public void Shake ()
	{
		Handheld.Vibrate();
		shake_intensity = 0.05f;
		shake_decay = 0.01f;
	}

	public void Rotate ()
	{
		Vector3 point = new Vector3(0, 2, 0);
		// Orbits about the vertical axis through (0, 2, 0) by -4 degrees per second. The step is
		// scaled by Time.deltaTime, so this must be called every frame to keep turning.
		camera.transform.RotateAround(point, new Vector3(0, 1, 0), -4 * Time.deltaTime);
	}
}
