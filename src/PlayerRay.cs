/*
 * Runs first-person interaction every frame. A short ray from the view finds the object under the
 * crosshair, and its tag or components choose the prompt text and the hand button. A press of
 * "hand" then acts on that object. The carried item is tracked by one name string: TakeItem
 * destroys a world pickup and shows its hand model, and DropItem hides the hand model and spawns
 * the pickup prefab at the hand's pose. Hiding runs as two timed coroutines that swap the main
 * camera for a placeholder camera, and Update moves that camera through four flags the coroutines
 * set and clear.
 */
using System.Collections;
using System.Collections.Generic;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;

public class PlayerRay : MonoBehaviour
{
    public FirstPersonController myController;

    public Image crosshair;
    /// <summary>
    /// The crosshair uses the big sprite over objects that have a Crosshair component and the small
    /// sprite otherwise.
    /// </summary>
    public Sprite smallCrosshair, bigCrosshair;
    /// <summary>
    /// Both view rays test only these layers, so objects on other layers can never be targeted.
    /// </summary>
    public LayerMask myRayLayer;
    public Text pressEObj;
    public Text infoText;
    /// <summary>
    /// Taken from Camera.main in Start. Both rays start at this camera, and it is turned off while
    /// the placeholder camera is in use.
    /// </summary>
    Camera cam;

    public Camera hidePlaceHolderCam;

    /// <summary>
    /// hit holds this frame's 2.4-unit ray result, and TakeItem reads it later in the same frame.
    /// throwHit holds the 20-unit ray result.
    /// </summary>
    public RaycastHit hit,throwHit;

    public GameObject handButton;
    public GameObject syringeButton;

    /// <summary>
    /// True only from the end of HideRoutine until the end of NoHideRoutine. It selects the Hide or
    /// Exit prompt and decides which routine a press starts.
    /// </summary>
    public bool hide;

    public MouseLookForHide moouseLookForHide;

    /// <summary>
    /// Models shown in the hand while each item is carried.
    /// </summary>
    public GameObject handMainKey, handBlackkey, handCaseKey, handHypodermic, handHammer;

    /// <summary>
    /// Pickup prefabs that DropItem instantiates at the matching hand model's position and
    /// rotation.
    /// </summary>
    public GameObject mainKey, blackKey, caseKey, hypodermic, hammer;

    /// <summary>
    /// Hiding spot last struck by the ray. The routines and the camera movement read its anim, its
    /// sounds and its hideCam.
    /// </summary>
    Hide myHide;
    /// <summary>
    /// Empty while the hands are empty, otherwise one of mainkey, blackkey, casekey, hypodermic or
    /// hammer, as set by TakeItem. The plank, lock, safe and black-key checks compare against these
    /// exact strings.
    /// </summary>
    public string movingObjName;

    public GameObject dropBTN;

    /// <summary>
    /// Door that is unlocked when the black key is used on a blackkeydoor target.
    /// </summary>
    public Door blackDOor;

    /// <summary>
    /// Read by Update each frame. The first pair moves and turns the placeholder toward the hide
    /// spot, and the second pair moves it back toward the main camera.
    /// </summary>
    bool goHideBool, goHideLookBool, goHideBool2, goHideLookBool2;

    /// <summary>
    /// Its playerDead flag blocks all interaction and hides the drop button.
    /// </summary>
    Executioner exe;

    void Start()
    {
        // Looked up once here, so an Executioner must exist when this runs, because Update reads
        // exe without a null check.
        exe = FindObjectOfType<Executioner>();

        movingObjName = string.Empty;
        // Hide mouse look starts off. HideRoutine turns it on only after the camera has reached
        // the hide spot.
        moouseLookForHide.enabled = false;
        cam = Camera.main;
        infoText.text = pressEObj.text = string.Empty;
        goHideBool = false;
        goHideLookBool = false;
        goHideBool2 = false;
        goHideLookBool2 = false;

        // All three buttons start hidden, and Update shows them when a target or a carried item
        // calls for them.
        dropBTN.SetActive(false);
        handButton.SetActive(false);
        syringeButton.SetActive(false);
    }

    /// <summary>
    /// Resets interaction and hiding state to the starting values and also clears hide. It leaves
    /// the cameras, the controller and any running hide routine as they are, and keeps the cached
    /// camera and Executioner.
    /// </summary>
    public void Init()
    {
       
        movingObjName = string.Empty;
        moouseLookForHide.enabled = false;
       
        infoText.text = pressEObj.text = string.Empty;
        goHideBool = false;
        goHideLookBool = false;
        goHideBool2 = false;
        goHideLookBool2 = false;
        hide = false;
    }
    void Update()
    {
        // The drop button shows only while something is carried and the player is alive.
        if (movingObjName != string.Empty && !exe.playerDead)
        {
            dropBTN.SetActive(true);
        }
        else
        {
            dropBTN.SetActive(false);
        }

        // A longer cast, 20 units with the same mask, that fills the public throwHit.
        Physics.Raycast(cam.transform.position, cam.transform.forward, out throwHit, 20f, myRayLayer);

          // Interaction reach is 2.4 units along the camera's forward direction. A miss goes to
          // the reset branch at the end.
          if (Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 2.4f, myRayLayer))
        {
           
            
            
                // A dead player gets no prompts and no interactions. The texts and the button keep
                // what they last showed, because only the miss branch below clears them.
                if (hit.transform != null && !exe.playerDead)
                {
                 if (!hit.transform.CompareTag("drawer") 
                    || !hit.transform.CompareTag("DoorObject")
                    || !hit.transform.CompareTag("carparts")
                    || !hit.transform.CompareTag("garagebutton")
                    || !hit.transform.CompareTag("plank")
                    || !hit.transform.CompareTag("mainlock")
                    || !hit.transform.CompareTag("safebox"))
                 {
                     // Clears the prompt and the hand button, so only the checks below that match
                     // this hit show them again.
                     infoText.text = string.Empty;
                     pressEObj.text = string.Empty;
                     handButton.SetActive(false);

                 }

                 // Plank and main lock only show a prompt, and only while the hammer or the main
                 // key is carried. This class handles no press for either of them.
                 if (hit.transform.CompareTag("plank") && movingObjName == "hammer")
                 {
                     pressEObj.text = "Press E";
                     infoText.text = "Hit";
                 }
                 if (hit.transform.CompareTag("mainlock") && movingObjName == "mainkey")
                 {
                     pressEObj.text = "Press E";
                     infoText.text = "Open";
                 }
                 // The safe box prompt shows whatever is carried, but a press opens the box only
                 // with the case key, through the Animator on its parent.
                 if (hit.transform.CompareTag("safebox"))
                 {
                     pressEObj.text = "Press E";
                     infoText.text = "Open";
                     handButton.SetActive(true);
                     
                     
                     if (CnInputManager.GetButtonDown("hand"))
                     {
                         if (movingObjName == "casekey")
                         {
                             // Checked first, so a press on a box that is already open changes
                             // nothing.
                             if (!hit.transform.GetComponentInParent<Animator>().GetBool("open"))
                             {
                                 hit.transform.GetComponentInParent<Animator>().SetBool("open", true);
                             }
                         }

                     }

                 }

                // The prompt shows for any carried item, but only a press while holding the black
                // key does anything.
                if (hit.transform.CompareTag("blackkeydoor"))
                {
                    pressEObj.text = "Press E";
                    infoText.text = "Open the lock";
                    handButton.SetActive(true);

                    
                    if (CnInputManager.GetButtonDown("hand"))
                    {
                        if (movingObjName == "blackkey")
                        {
                            // A Rigidbody is added to the hit object so physics takes it over, and
                            // then the separate blackDOor is unlocked.
                            hit.transform.gameObject.AddComponent<Rigidbody>();
                            blackDOor.locked = false;
                            AudioManager.Instance.PlaySound(AudioManager.Instance.unlockDoor, 1.0f);
                        }
                    }
                    
                }
             
                // Checked on every hit, so the sprite follows the object currently under the
                // crosshair.
                if (hit.transform.GetComponent<Crosshair>() != null)
                {
                    crosshair.sprite = bigCrosshair;
                }
                else
                {
                    crosshair.sprite = smallCrosshair;
                }
                // Car parts toggle the Animator bool "open". The text names what a press would do,
                // so it reads Close while the part is open.
                if (hit.transform.CompareTag("carparts"))
                {
                    if (hit.transform.GetComponent<Animator>().GetBool("open"))
                    {
                        infoText.text = "Close";


                    }
                    else
                    {
                        infoText.text = "Open";

                    }

                    

                    pressEObj.text = "Press E";
                    handButton.SetActive(true);

                    if (CnInputManager.GetButtonDown("hand"))
                    {
                        // The state is read again at press time and flipped, with the matching
                        // sound played at half volume.
                        if (hit.transform.GetComponent<Animator>().GetBool("open"))
                        {
                            AudioManager.Instance.PlaySound(AudioManager.Instance.carClose, 0.5f);
                            hit.transform.GetComponent<Animator>().SetBool("open", false);

                        }
                        else
                        {
                            AudioManager.Instance.PlaySound(AudioManager.Instance.carOpen, 0.5f);
                            hit.transform.GetComponent<Animator>().SetBool("open", true);

                        }
                    }
                }

                // Both branches restart the GarageDoor timer and set timerdown before flipping
                // "open", so the timer runs after either an open or a close. Every access finds
                // the GarageDoor again with FindObjectOfType.
                if (hit.transform.CompareTag("garagebutton"))
                {
                    infoText.text = "Press";
                    pressEObj.text = "Press E";

                    handButton.SetActive(true);

                    if (CnInputManager.GetButtonDown("hand"))
                    {
                        if (FindObjectOfType<GarageDoor>().garageAnimator.GetBool("open"))
                        {
                            FindObjectOfType<GarageDoor>().SetTimer();
                            FindObjectOfType<GarageDoor>().timerdown = true;
                            FindObjectOfType<GarageDoor>().garageAnimator.SetBool("open", false);
                            AudioManager.Instance.PlaySound(AudioManager.Instance.garageDoor, 0.25f);
                        }
                        else
                        {
                          
                            FindObjectOfType<GarageDoor>().SetTimer();
                            FindObjectOfType<GarageDoor>().timerdown = true;
                            FindObjectOfType<GarageDoor>().garageAnimator.SetBool("open", true);
                            AudioManager.Instance.PlaySound(AudioManager.Instance.garageDoor, 0.25f);
                        }
                    }
                }

                // The second button can only open the garage and leaves the timer alone, so a
                // press while the garage is open does nothing.
                if (hit.transform.CompareTag("garagebutton2"))
                {
                    infoText.text = "Press";
                    pressEObj.text = "Press E";

                    handButton.SetActive(true);

                    if (CnInputManager.GetButtonDown("hand"))
                    {
                        if (!FindObjectOfType<GarageDoor>().garageAnimator.GetBool("open"))
                        {
                            FindObjectOfType<GarageDoor>().garageAnimator.SetBool("open", true);
                            AudioManager.Instance.PlaySound(AudioManager.Instance.garageDoor, 0.25f);
                        }
                     
                    }
                }

                if (hit.transform.GetComponent<Hide>() != null)
                    {
                        // Kept for the routines and the camera movement, and replaced whenever the
                        // ray lands on another Hide.
                        myHide = hit.transform.GetComponent<Hide>();
                        pressEObj.text = "Press E";

                        if (!hide)
                        {
                            infoText.text = "Hide";
                            handButton.SetActive(true);
                        }
                        else
                        {
                            infoText.text = "Exit";
                            handButton.SetActive(true);

                        }

                        if (CnInputManager.GetButtonDown("hand"))
                        {
                            if (!hide)
                            {
                                // HideRoutine turns the controller off as its first step, so
                                // repeat presses during it fail this check and start no second
                                // routine.
                                if (myController.isActiveAndEnabled)
                                {
                                    StartCoroutine(HideRoutine());
                                }
                               
                            }
                            else
                            {
                                // The controller stays disabled for the whole time the player is
                                // hidden, and mouse look stays on until an exit starts, so this check
                                // admits one exit.
                                if (myController.isActiveAndEnabled == false && moouseLookForHide.enabled)
                                {
                                    StartCoroutine(NoHideRoutine());
                                }
                                
                            }
                        }
                   
                }

                // The prompt uses the object's own name. Holding an item does not block taking
                // another one.
                if (hit.transform.GetComponent<Takeable>() != null)
                {
                    pressEObj.text = "Press E";
                    infoText.text = "Take " + hit.transform.name;
                    handButton.SetActive(true);

                    if (CnInputManager.GetButtonDown("hand") )
                    {
                        if (movingObjName == string.Empty)
                        {
                            pressEObj.text = string.Empty;
                            infoText.text = string.Empty;

                            // TakeItem reads this frame's hit, so it has to run after the 2.4-unit
                            // cast above.
                            TakeItem();
                        }
                        else if (movingObjName != string.Empty)
                        {
                            // The old item is dropped at the hand before the new one is taken, so
                            // only one item is ever held.
                            DropItem();
                            pressEObj.text = string.Empty;
                            infoText.text = string.Empty;

                            TakeItem();
                        }

                    }

                }

                 // Wardrobes toggle "open" like car parts. The close sound is given a 0.2 delay
                 // and the open sound none.
                 if (hit.transform.CompareTag("wardrobe"))
                 {
                     if (hit.transform.GetComponent<Animator>().GetBool("open"))
                     {
                         infoText.text = "Close";


                     }
                     else
                     {
                         infoText.text = "Open";

                     }

                     pressEObj.text = "Press E";


                     handButton.SetActive(true);
                 if (CnInputManager.GetButtonDown("hand"))
                         {
                             if (hit.transform.GetComponent<Animator>().GetBool("open"))
                             {
                                 hit.transform.GetComponent<Animator>().SetBool("open", false);
                                AudioManager.Instance.PlaySound(AudioManager.Instance.cupboardClose, 1, 0.2f);
                                 
                     
                             }
                             else
                             {
                                 hit.transform.GetComponent<Animator>().SetBool("open", true);
                                AudioManager.Instance.PlaySound(AudioManager.Instance.cupboardOpen, 1.0f);
                     
                             }
                         }
                     
                 }

                // Drawers toggle through the Drawer component's open and close fields, which are
                // always set opposite to each other, and not through an Animator.
                if(hit.transform.GetComponent<Drawer>() != null)
                {
                    Drawer drawer = hit.transform.GetComponent<Drawer>();

                    pressEObj.text = "Press E";

                    if (drawer.open)
                        infoText.text = "Close";
                    else
                        infoText.text = "Open";

                    handButton.SetActive(true);

                    if (CnInputManager.GetButtonDown("hand"))
                    {
                        if (drawer.open)
                        {
                            drawer.open = false;
                            drawer.close = true;
                            AudioManager.Instance.PlaySound(AudioManager.Instance.drawerClose, 1.0f);
                            
                        }
                        else
                        {
                            drawer.open = true;
                            drawer.close = false;
                            AudioManager.Instance.PlaySound(AudioManager.Instance.drawerOpen, 1.0f);

                        }
                        
                    }
                }

                 // Doors read and flip the Animator bool "open" on the door's own object.
                 if (hit.transform.GetComponent<Door>() != null)
                 {
                    Door d = hit.transform.GetComponent<Door>();

                    pressEObj.text = "Press E";


                    if (d.GetComponent<Animator>().GetBool("open"))
                         infoText.text = "Close";
                     else
                         infoText.text = "Open";

                     handButton.SetActive(true);

                     if (CnInputManager.GetButtonDown("hand"))
                     {
                        // The jumpscare fires on every press of a jumpscaredDoor, before the lock
                        // check and whether or not the door is locked.
                        if (d.jumpscaredDoor)
                        {
                            FindObjectOfType<jumpscare>().JUMPSCARED();
                        }

                        if (!d.locked)
                        {
                            if (d.transform.GetComponent<Animator>().GetBool("open"))
                            {
                                d.GetComponent<Animator>().SetBool("open", false);
                                AudioManager.Instance.PlaySound(AudioManager.Instance.doorClose, 1.0f);
                            }
                            else
                            {
                                d.GetComponent<Animator>().SetBool("open", true);
                                AudioManager.Instance.PlaySound(AudioManager.Instance.doorOpen, 1.0f);
                            }
                        }
                        else
                        {
                            // A locked door only plays the locked sound and keeps its open state.
                            AudioManager.Instance.PlaySound(AudioManager.Instance.lockedDoor, 1.0f);
                        }
                       
                     }
                 }
                    
          
            }

        }
        else
        {
            // With nothing in reach, the small crosshair returns and the prompt and hand button
            // are hidden.
            crosshair.sprite = smallCrosshair;
            pressEObj.text = string.Empty;
            infoText.text = string.Empty;
            handButton.SetActive(false);
        }

        // Lerp with t = deltaTime*2 covers about 3% of the remaining gap per frame at 60 fps
        // (0.0167 × 2). The camera therefore slows as it nears the target instead of arriving at a
        // fixed time.
        if (hidePlaceHolderCam.isActiveAndEnabled && goHideBool)
        {
            hidePlaceHolderCam.transform.position = Vector3.Lerp(hidePlaceHolderCam.transform.position,myHide.hideCam.transform.position,Time.deltaTime*2);
        }

        if (hidePlaceHolderCam.isActiveAndEnabled && goHideLookBool)
        {
            // LookRotation of the placeholder position minus the hideCam position aims the camera
            // along the line running from hideCam through the placeholder. Slerp at deltaTime*4
            // turns twice as fast as the move.
            Quaternion targetRotation = Quaternion.LookRotation(hidePlaceHolderCam.transform.position - myHide.hideCam.transform.position);

            hidePlaceHolderCam.transform.rotation = Quaternion.Slerp(hidePlaceHolderCam.transform.rotation, targetRotation, Time.deltaTime*4);
        }

        if (hidePlaceHolderCam.isActiveAndEnabled && goHideBool2)
        {
            // On exit the placeholder eases back toward the main camera's position.
            hidePlaceHolderCam.transform.position = Vector3.Lerp(hidePlaceHolderCam.transform.position, cam.transform.position, Time.deltaTime * 2);
        }

        if (hidePlaceHolderCam.isActiveAndEnabled && goHideLookBool2)
        {
            Quaternion targetRotation = Quaternion.LookRotation(hidePlaceHolderCam.transform.position - cam.transform.position);

            hidePlaceHolderCam.transform.rotation = Quaternion.Slerp(hidePlaceHolderCam.transform.rotation, targetRotation, Time.deltaTime * 4);
        }


        if (movingObjName != string.Empty)
        {
            // Keyboard drop. It is checked even when the player is dead, unlike the drop button.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                DropItem();
            }
        }
    }

    
   

    /// <summary>
    /// Plays the take sound, then acts on the first of the five tags that matches the hit object:
    /// it destroys that object, shows the matching hand model and records the tag in movingObjName.
    /// A Takeable with none of these tags only plays the sound and leaves the hands empty.
    /// </summary>
    void TakeItem()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.takeSound, 1.0f);
        if (hit.transform.CompareTag("mainkey"))
        {
            Destroy(hit.transform.gameObject);
            handMainKey.SetActive(true);
            movingObjName = "mainkey";
        }
        else if (hit.transform.CompareTag("blackkey"))
        {
            Destroy(hit.transform.gameObject);
            handBlackkey.SetActive(true);
            movingObjName = "blackkey";
        }
        else if (hit.transform.CompareTag("casekey"))
        {
            Destroy(hit.transform.gameObject);
            handCaseKey.SetActive(true);
            movingObjName = "casekey";
        }
        else if (hit.transform.CompareTag("hypodermic"))
        {
            Destroy(hit.transform.gameObject);
            handHypodermic.SetActive(true);
            movingObjName = "hypodermic";

        }
        else if (hit.transform.CompareTag("hammer"))
        {
            Destroy(hit.transform.gameObject);
            handHammer.SetActive(true);
            movingObjName = "hammer";

        }
    }

    /// <summary>
    /// Hides the hand model for the carried name, spawns its pickup prefab at that model's pose,
    /// and then empties movingObjName. If nothing or an unknown name is carried, only the sound
    /// plays. Passing sound as false skips the drop sound, which otherwise plays after a 0.3 delay.
    /// </summary>
    public void DropItem(bool sound = true)
    {
        if (sound)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.dropSound, 1.0f, 0.3f);
        }
       
        if (movingObjName.Equals("mainkey"))
        {
           
            handMainKey.SetActive(false);
            Instantiate(mainKey, handMainKey.transform.position, handMainKey.transform.rotation);
        }
        else if (movingObjName.Equals("blackkey"))
        {
            handBlackkey.SetActive(false);
            Instantiate(blackKey, handBlackkey.transform.position, handBlackkey.transform.rotation);
        }
        else if (movingObjName.Equals("casekey"))
        {
            handCaseKey.SetActive(false);
            Instantiate(caseKey, handCaseKey.transform.position, handCaseKey.transform.rotation);

        }
        else if (movingObjName.Equals("hypodermic"))
        {
            handHypodermic.SetActive(false);
            Instantiate(hypodermic, handHypodermic.transform.position, handHypodermic.transform.rotation);
        }
        else if (movingObjName.Equals("hammer"))
        {
            handHammer.SetActive(false);
            Instantiate(hammer, handHammer.transform.position, handHammer.transform.rotation);
        }
        movingObjName = string.Empty;
    }

    /// <summary>
    /// Removes the syringe from the hand without spawning a pickup, so the item is used up. It
    /// clears movingObjName whatever is held, so callers should use it only while the hypodermic is
    /// carried.
    /// </summary>
    public void DeleteSyringe()
    {
        handHypodermic.SetActive(false);
        movingObjName = string.Empty;
    }
    /// <summary>
    /// Timed entry into a hiding spot, about 2.4 seconds in total. The controller goes off at once
    /// and the spot opens a frame later. After 0.2 s the view switches to the placeholder and
    /// starts moving, after 0.5 s more it starts turning, after 1.5 s more mouse look takes over,
    /// and after 0.2 s more the spot closes and hide becomes true.
    /// </summary>
    IEnumerator HideRoutine()
    {
        myController.enabled = false;

        // A zero wait still yields, so the open animation starts on a later frame.
        yield return new WaitForSeconds(0.0f);

        myHide.anim.SetBool("open", true);
        AudioManager.Instance.PlaySound(myHide.openSfx, 1.0f);

        yield return new WaitForSeconds(0.2f);

        cam.enabled = false;
        // The placeholder starts exactly at the main camera's pose, so the switch cannot be seen.
        hidePlaceHolderCam.transform.position = cam.transform.position;
        hidePlaceHolderCam.transform.rotation = cam.transform.rotation;
        hidePlaceHolderCam.enabled = true;
        goHideBool = true;
        yield return new WaitForSeconds(0.5f);

        goHideLookBool = true;
        
        yield return new WaitForSeconds(1.5f);

        moouseLookForHide.enabled = true;

        yield return new WaitForSeconds(0.2f);

        myHide.anim.SetBool("open", false);
        AudioManager.Instance.PlaySound(myHide.closeSfx, 1.0f);

        hide = true;
        // Clearing the flags stops Update from moving the placeholder, which stays enabled while
        // the player is hidden.
        goHideLookBool = false;
        goHideBool = false;
    }

    /// <summary>
    /// Reverses HideRoutine over the same 2.4 seconds. Mouse look stops, the spot opens, and the
    /// placeholder moves and turns back toward the main camera. The main camera then returns, and
    /// once the spot closes the controller and the hide flag are restored.
    /// </summary>
    IEnumerator NoHideRoutine()
    {
        // Turning mouse look off first also makes the exit check in Update fail, so this routine
        // cannot start twice.
        moouseLookForHide.enabled = false;

        yield return new WaitForSeconds(0.0f);

        myHide.anim.SetBool("open", true);
        AudioManager.Instance.PlaySound(myHide.openSfx, 1.0f);

        yield return new WaitForSeconds(0.2f);

        hidePlaceHolderCam.enabled = true;
        goHideBool2 = true;
       

        yield return new WaitForSeconds(0.5f);

        goHideLookBool2 = true;

        yield return new WaitForSeconds(1.5f);

        // The main camera returns only after the move, in the same frame as the placeholder is
        // turned off.
        hidePlaceHolderCam.enabled = false;
        cam.enabled = true;

        yield return new WaitForSeconds(0.2f);

        myHide.anim.SetBool("open", false);
        AudioManager.Instance.PlaySound(myHide.closeSfx, 1.0f);

        // The controller comes back last, which also reopens the entry check for HideRoutine.
        myController.enabled = true;
        hide = false;
        goHideLookBool2 = false;
        goHideBool2 = false;
    }
}
