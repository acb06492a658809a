/*
 * Moves the group root forward along z at runSpeed units per second while isRun is set, capping y,
 * and Reset returns it to the position captured in Start.
 */
using UnityEngine;

public class PlayerGroupControl : MonoBehaviour
{
	public bool isRun;
	public float runSpeed = 1;
    private Vector3 initPosition;
	
	void Start()
	{
		this.initPosition = this.transform.position;
		this.isRun = false;
	}

    public void Reset()
    {
        this.transform.position = initPosition;
        this.isRun = false;
    }
	
	void Update()
	{
		if(!isRun)
		{
			return;
		}
		float move = runSpeed * Time.deltaTime;
		Vector3 pos = this.transform.position;
		pos.z += move;
        if (pos.y > 0.766434f)
        {
            pos.y = 0.766434f;
        }
		transform.position = pos;
	}
}
