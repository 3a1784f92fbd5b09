/*
 * Animates an entry barrier strip in a trigger zone: a player vehicle or traffic car entering
 * makes it rotate open, and once the zone is clear it rotates closed. Trigger callbacks start the
 * StripOpen and StripClose coroutines and share animState, cantClose and isStripCloseRun with
 * them. This keeps one open or close running at a time and lets a car still inside stop a close.
 * Motion advances only while GameStateRecorder is recording. A new vehicle load stops both
 * coroutines and snaps the strip shut.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Gameplay;

public class EntryStripAnimator : MonoBehaviour
{
    private StripAnimState animState = StripAnimState.isClosed;
    public Transform strip;
    private bool isVehicle;
    private Vector3 openRot = new Vector3(90, 0, 0);
    private Vector3 closedRot = Vector3.zero;
    private bool cantClose;
    /// <summary>
    /// Layer 15 is treated as the player's vehicle and 30 as traffic; only the first makes the
    /// strip wait for the car to slow.
    /// </summary>
    private int vehicleLayer = 15;
    private int trafficCarLayer = 30;
    private bool isStripCloseRun;
    public AudioSource sound;
    /// <summary>
    /// Write-only: true starts the sound if it is not playing, and false stops it if it is; a
    /// missing AudioSource is ignored.
    /// </summary>
    private bool PlayAudio
    {
        set
        {
            if (sound != null)
            {
                if (value == true)
                {
                    if (!sound.isPlaying)
                        sound.Play();
                }
                else
                {
                    if (sound.isPlaying)
                        sound.Stop();
                }
            }
        }
 
    }

    private void Start()
    {
		if(sound != null)
		{
			// Makes the sound fully 3D, with distance attenuation between 12 and 45 units.
			sound.maxDistance = 45;
			sound.minDistance = 12;
			sound.spatialBlend = 1;
		}
        GameManager.Instance.VehicleLoaded += this.HandleVehicleLoaded;
    }

    void HandleVehicleLoaded()
    {
        // Coroutines are stopped by name, matching how they are started by name.
        StopCoroutine("StripOpen");
        StopCoroutine("StripClose");
        this.isVehicle = false;
        cantClose = false;
        isStripCloseRun = false;
        animState = StripAnimState.isClosed;
        strip.localEulerAngles = Vector3.zero;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer ||collider.gameObject.layer == trafficCarLayer)
        {
            RunOpenAnim(collider);
            return;
        }
    }

    private void RunOpenAnim(Collider collider)
    {
        // Only a closed strip starts opening, so repeated enters and stays while opening or open
        // do nothing here.
        if (this.animState == StripAnimState.isClosed)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
				
                this.isVehicle = true;
            }
            else
            {
                this.isVehicle = false;
            }
            this.animState = StripAnimState.isOpening;
            StartCoroutine("StripOpen");
        }
    }

    private void CloseStrip()
    {
        if (this.animState == StripAnimState.isOpen && !isStripCloseRun)
        {
            isStripCloseRun = true;
            StartCoroutine("StripClose");
            cantClose = false;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer || collider.gameObject.layer == trafficCarLayer)
        {
            // The car has left, so it no longer blocks the close.
            cantClose = false;
            CloseStrip();
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == vehicleLayer || other.gameObject.layer == trafficCarLayer)
        {
            // Set on every physics step a car stays inside; StripClose checks it both before and
            // during closing.
            cantClose = true;
            RunOpenAnim(other);
        }
    }

    IEnumerator StripOpen()
    {
        this.animState = StripAnimState.isOpening;
        float startTime = Time.timeSinceLevelLoad;
        if (this.isVehicle == true)
        {
            // The player's vehicle must drop to a velocity of 0.22 or below before the strip
            // moves, with a 15 second cap on the wait.
            while (GameManager.Instance.Vehicle.Velocity > 0.22f && (Time.timeSinceLevelLoad - startTime) < 15)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        this.PlayAudio = true;
        while (this.animState == StripAnimState.isOpening)
        {
            if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Recording)
            {
                // Slerp by deltaTime*1.7 covers a fraction of the remaining angle each frame, so
                // motion slows near the end. It finishes once the rounded x angle reaches 90.
                this.strip.localRotation = Quaternion.Slerp(this.strip.localRotation, Quaternion.Euler(this.openRot), Time.deltaTime * 1.7f);
                if (Mathf.RoundToInt(this.strip.localRotation.eulerAngles.x) == (int)openRot.x)
                {
                    this.animState = StripAnimState.isOpen;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        this.animState = StripAnimState.isOpen;
        // CloseStrip runs 2 seconds later and StripClose waits 2 more, so a clear zone closes
        // about 4 seconds after the strip is fully open.
        this.Invoke("CloseStrip", 2);
        this.PlayAudio = false;
    }

    IEnumerator StripClose()
    {
        isStripCloseRun = true;
        yield return new WaitForSeconds(2f);
        if (!cantClose)
        {
            this.animState = StripAnimState.isClosing;
            this.PlayAudio = true;
            while (this.animState == StripAnimState.isClosing)
            {
                if (GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Recording)
                {
                    this.strip.localRotation = Quaternion.Lerp(this.strip.localRotation, Quaternion.Euler(this.closedRot), Time.deltaTime * 1.6f);
                    if (Mathf.RoundToInt(this.strip.localRotation.eulerAngles.x) == (int)closedRot.x)
                    {
                        this.animState = StripAnimState.isClosed;
                    }
                }
                // A car arriving during closing ends the loop and marks the strip closed, so the
                // next OnTriggerStay reopens it from where it stopped.
                if (cantClose)
                {
                    this.animState = StripAnimState.isClosed;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        this.animState = StripAnimState.isClosed;
        this.isStripCloseRun = false;
        this.PlayAudio = false;
    }
}
