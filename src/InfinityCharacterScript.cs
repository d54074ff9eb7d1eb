/*
 * Drives an endless-runner character: the first space press or touch starts a forward run, and
 * each later one turns it 90 degrees, alternating between two headings. A camera holder trails it
 * at the offset captured in Awake. Entering a trigger tagged PlayerFall starts a coroutine that
 * restores the starting pose and stops the rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfinityCharacterScript : MonoBehaviour
{
    [Header("External Objects")]
    public Transform cameraHolder;

    [Header("Player Options")]
    public float runSpeed = 8.0f;

    private float runSpeedActive;

    private bool gameActive;
    private bool isPaused;
    private bool touched;

    private bool goingLeft;

    private float initialCameraZ;
    private float initialCameraY;
    private float initialCameraX;

    private Animator theAnimator;

    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        theAnimator = GetComponent<Animator>();
        
        // Offsets are stored as player minus camera, so Update subtracts them from the player
        // position to get the camera target.
        initialCameraZ = transform.position.z - cameraHolder.position.z;
        initialCameraX = transform.position.x - cameraHolder.position.x;
        initialCameraY = transform.position.y - cameraHolder.position.y;

        startPosition = transform.position;
        startRotation = transform.rotation;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if((Input.GetKeyDown("space") && !isPaused) || (touched && !isPaused))
        {
            if (!gameActive)
            {
                gameActive = true;
                theAnimator.SetTrigger("Run");
                // Maps run speed linearly to animation speed; the default 8 gives 13.5/14, about
                // 0.96, and 8.5 gives exactly 1.
                float animSpeed = (1f / 14f) * runSpeed + 5.5f / 14f;
                theAnimator.speed = animSpeed;
                runSpeedActive = runSpeed;
            }
            else
            {
                // The first turn is -90 degrees about local up and the next +90 restores the
                // original heading, so the path zigzags between two directions.
                if(!goingLeft)
                {
                    transform.Rotate(Vector3.up * -90, Space.Self);
                    goingLeft = true;
                }
                else
                {
                    transform.Rotate(Vector3.up * 90, Space.Self);
                    goingLeft = false;
                }
            }
        }

        if (gameActive)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * runSpeedActive);
            
            // At 60 fps the factor is about 0.1, closing a tenth of the gap each frame; Lerp
            // clamps it to 1 on long frames.
            cameraHolder.position = Vector3.Lerp(cameraHolder.position,
                new Vector3(
                    transform.position.x - initialCameraX, 
                    transform.position.y - initialCameraY, 
                    transform.position.z - initialCameraZ),
                Time.deltaTime * 6f);
        }
    }

    void FixedUpdate()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("PlayerFall"))
        {
            StartCoroutine("movePlayerBackHome");
        }
    }

    IEnumerator movePlayerBackHome()
    {
        // Wait for Physics
        yield return new WaitForFixedUpdate();

        //simulate an off-map teleport
        transform.position = new Vector3(startPosition.x, startPosition.y - 100f, startPosition.z);

        //reset to original position
        transform.position = startPosition;
        transform.rotation = startRotation;
        // The start rotation is the unturned heading, so the turn toggle is cleared to match it.
        goingLeft = false;
        
        //reset Player Velocity
        Rigidbody rb = GetComponent<Rigidbody>();
        // Zeroing velocity keeps speed gained while falling from carrying over after the reset.
        rb.velocity = Vector3.zero;

        yield return true;
    }
}
