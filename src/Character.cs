/*
 * Spins a character model and draws it with a substitute shader while locked; a speed-up spin
 * eases back to normal.
 */
using UnityEngine;

public class Character : MonoBehaviour {
    public string id = "001";
    public bool isLock = false;
    public string name = string.Empty;

    public string priceFormat = string.Empty;

    public Shader shaderBlack;
    private Shader shaderNormal;
    public MeshRenderer characterMesh;

	private float rotateSpeed = 1.0f;

	void Awake()
	{
		// Keeps the mesh's starting shader so unlocking can restore it.
		shaderNormal = characterMesh.material.shader;
	    UpdateCharacter();
	}

   void Update ()
	{
		// After SpeedUp, 10 degrees per frame drops by 0.05 each frame, taking about 180 frames to
		// settle at 1.
		if (rotateSpeed > 1.0f)
		{
			rotateSpeed -= 0.05f;
		}
		else
		{
			rotateSpeed = 1.0f;
		}
		transform.Rotate(Vector3.up, rotateSpeed);
	}

	public void SpeedUp()
	{
		rotateSpeed = 10.0f;
	}

    public void UpdateCharacter()
    {
        if (isLock)
        {
            characterMesh.material.shader = shaderBlack;
        }
        else
        {
			characterMesh.material.shader = shaderNormal;
        }
    }
}
