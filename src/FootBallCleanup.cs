/*
 * Runs a chain of cleanup stages driven by UI drag events, each stage handing off to the next
 * through moveTo callbacks. First the player drops 23 items onto Hit; at 23 the bin slides in, and
 * OnComplete and OnComplete1 bring in PropArr[0] and point the hand at DustObj. Rubbing DustObj
 * and then GrassObj fades each out and brings in the next prop. Hammering the net spots, spraying
 * three NetDust patches and dropping the final net on NetObj finish the level. All drag handlers
 * share currObj and Pos, so a BeginDrag call must come before its Drag and EndDrag calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FootBallCleanup: MonoBehaviour
{

    /// <summary>
    /// NetHitArr, HammerAnimArr, NetParts, NetSpr and NetClear are all indexed by net hit spot, so
    /// they must line up entry for entry.
    /// </summary>
    public GameObject[] DragObj, DragEndObj, PropArr, NetHitArr, HammerAnimArr, NetParts, NetDust;
    public GameObject Hit, StarPart, HandAnim, DustEndPos, DustBin, DustBinEndpos,
                      InnerPos, DustObj, GrassObj, NetObj, FinalNet,Ball, FinalPart,NextBtn, Loader, LoaderBar;
    GameObject currObj;
    Vector3 Pos;
    /// <summary>
    /// CounterVal counts items placed in the first stage; NetCount counts net spots hammered, and
    /// NetClear keeps a spot from counting twice.
    /// </summary>
    int currId, CounterVal = 0,NetCount = 0;
    public Text txt;
    public Sprite[] NetSpr;
    public bool[] NetClear;
    SettingsManager settingsMngr;
    // Start is called before the first frame update
    void Start()
    {
        txt.text = CounterVal + " / 23";
        // The hint animation runs from the item at index 22 to the drop target.
        HandAnim.arrowhandAnim(DragObj[22], Hit, 2f);
        settingsMngr = GameObject.Find("SettingPanel").GetComponent<SettingsManager>();

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnDrag()
    {
        currObj.getMousePosition();
    }

    public void OnBeginDrag(GameObject Obj)
    {
        HandAnim.HideHand();
        currObj = Obj;
        // Each drag item's name must be its integer index into DragEndObj; a non-numeric name
        // makes int.Parse throw a FormatException.
        currId = int.Parse(currObj.name);
        Pos = currObj.transform.position;
    }

    public void OnEndDrag()
    {

        // A drop counts within 3 world units of Hit, measured in the x-y plane only.
        float distance = Vector2.Distance(currObj.transform.position, Hit.transform.position);
        if (distance < 3)
        {
            currObj.SetActive(false);
            // The dropped item is not moved; it is hidden and the placed object at the same index
            // is shown instead.
            DragEndObj[currId].SetActive(true);
            CounterVal++;
            txt.text = CounterVal + " / 23";
            StarPart.GetComponent<ParticleSystem>().Emit(20);
            settingsMngr.DropSnd();
            // Reaching 23 starts the chain: the bin moves, OnComplete(0) moves PropArr[0] from
            // DustBinEndpos to InnerPos, and OnComplete1(0) then points the hand at DustObj.
            if (CounterVal >=23)
            {
                print("finish");
                
                DustBin.moveTo(DustBin, DustBinEndpos, 1f, gameObject, "OnComplete",0);
            }
        }
        // The start position is restored on every drop, so a miss snaps back and a hit leaves the
        // hidden item at its origin.
        currObj.transform.position = Pos;
    }

    void OnComplete(int n)
    {
        PropArr[n].moveTo(DustBinEndpos, InnerPos, 1f, gameObject, "OnComplete1",0);
    }

    void OnComplete1(int n)
    {
        // Index 0 points the hand at DustObj; any other index, here 1 from the dust stage, points
        // it at GrassObj.
        HandAnim.arrowhandAnim(PropArr[n], n == 0 ? DustObj : GrassObj, 2f);
    }

    public void DustCleanDrag()
    {
        
        HandAnim.HideHand();
        currObj.getMousePosition();
        // Distance is measured from child 0 of the dragged tool, not from the tool's own position.
        float distance = Vector2.Distance(currObj.transform.GetChild(0).position, DustObj.transform.position);
        if (distance < 4)
        {
            // Each drag event in range takes 0.005 off the alpha, so from full alpha 1 it takes
            // about 180 events to fall below 0.1; the loader bar's x scale grows by the same step
            // to show progress.
            DustObj.setAlpha(DustObj.getAlpha() - 0.005f);
                Loader.SetActive(true);
                LoaderBar.SetScale(LoaderBar.GetScale().x + 0.005f, 1f, 1f);
            // Below 0.1 the dust counts as gone: the loader resets, the dust and tool are hidden,
            // and PropArr[1] comes in, with OnComplete1(1) then pointing at the grass.
            if (DustObj.getAlpha() < 0.1f)
            {
                settingsMngr.StopSounds();
                LoaderBar.SetScale(0f, 1f, 1f);
                Loader.SetActive(false);
                DustObj.setAlpha(0f);
                DustObj.SetActive(false);
                settingsMngr.StopSounds();
                currObj.SetActive(false);
                
                // Child 1 holds the tool's particle effect, which is shown only while rubbing in
                // range.
                currObj.transform.GetChild(1).GetComponent<ParticleSystem>().gameObject.SetActive(false);
                PropArr[1].moveTo(DustBinEndpos, InnerPos, 1f, gameObject, "OnComplete1",1);
                
                
            }
            else
            {
                settingsMngr.PlayParticleSnd(0);
                currObj.transform.GetChild(1).GetComponent<ParticleSystem>().gameObject.SetActive(true);
            }
        }
    }

    public void DustCleanBeginDrag(GameObject obj)
    {
        HandAnim.HideHand();
        currObj = obj;
        Pos = currObj.transform.position;
    }

    public void DustCleanEnddrag()
    {
        
        settingsMngr.StopSounds();
        currObj.transform.position = Pos;
        currObj.transform.GetChild(1).GetComponent<ParticleSystem>().gameObject.SetActive(false);
    }

    public void GrassCleanDrag()
    {
        HandAnim.HideHand();
        currObj.getMousePosition();
        float distance = Vector2.Distance(currObj.transform.GetChild(0).position, GrassObj.transform.position);
        if (distance < 4)
        {
            // This is the same fade as the dust stage, with a 0.005 step and a 0.1 cutoff.
            // Finishing brings in PropArr[2], and OnComplete2(2) points it at NetObj.
            GrassObj.setAlpha(GrassObj.getAlpha() - 0.005f);
            Loader.SetActive(true);
            LoaderBar.SetScale(LoaderBar.GetScale().x + 0.005f, 1f, 1f);
            if (GrassObj.getAlpha() < 0.1)
            {
                settingsMngr.StopSounds();
                Loader.SetActive(false);
                LoaderBar.SetScale(0f, 1f, 1f);
                GrassObj.SetActive(false);
                currObj.SetActive(false);
                PropArr[2].moveTo(DustBinEndpos, InnerPos, 1f, gameObject, "OnComplete2",2);
            }
            else
            {
                // Grass emits a burst of 10 particles on each drag event instead of switching the
                // effect object on.
                currObj.transform.GetChild(1).GetComponent<ParticleSystem>().Emit(10);
            }
        }
    }

    public void GrassCleanBeginDrag(GameObject obj)
    {
        HandAnim.HideHand();
        currObj = obj;
        Pos = currObj.transform.position;
    }

    public void GrassCleanEnddrag()
    {
        settingsMngr.StopSounds();
        currObj.transform.position = Pos;
    }

    public void NetCleanDrag()
    {
        HandAnim.HideHand();
        currObj.getMousePosition();
    }

    public void NetCleanBeginDrag(GameObject obj)
    {
        HandAnim.HideHand();
        currObj = obj;
        Pos = currObj.transform.position;
    }

    public void NetCleanEnddrag()
    {
        // Only the first uncleared spot within 1 unit is hit; the break keeps one drop from
        // clearing two spots.
        for(int i = 0; i < NetHitArr.Length; i++)
        {
            float distance = Vector2.Distance(currObj.transform.position, NetHitArr[i].transform.position);
            if(distance < 1 && !NetClear[i])
            {
                settingsMngr.DropSnd();
                settingsMngr.PlayParticleSnd(9);
                HammerAnimArr[i].SetActive(true);
                NetCount++;
                StartCoroutine(StopAnim(i));
                // The third hit hides PropArr[2] at once, and the next prop waits for StopAnim.
                if(NetCount == 3)
                {
                    PropArr[2].SetActive(false);
                }
                NetClear[i] = true;
                break;
            }
        }
        currObj.transform.position = Pos;
    }

    IEnumerator StopAnim(int n)
    {
        // NetCount is copied before the wait, so only the coroutine started by the third hit sees
        // 3 and moves PropArr[3]. Reading it after the wait would let every coroutine still
        // pending see the final count.
        int hits = NetCount;
        yield return new WaitForSeconds(1f);
        HammerAnimArr[n].SetActive(false);
        // After one second the hammer animation is hidden and the spot shows its sprite from
        // NetSpr.
        NetParts[n].GetComponent<Image>().sprite = NetSpr[n];
        settingsMngr.StopSounds();
        if(hits == 3)
        {
            PropArr[3].moveTo(DustBinEndpos, InnerPos, 1f,this.gameObject,"OnComplete2", 3);
        }
    }

    void OnComplete2(int n)
    {
        // OnComplete2 serves the grass, net and spray stages, each time pointing the hand from the
        // prop that just arrived to NetObj.
        HandAnim.arrowhandAnim(PropArr[n], NetObj, 2f);
    }

    public void SprayCleanDrag()
    {
        HandAnim.HideHand();
        currObj.getMousePosition();
        // On each drag event, every patch within 2 units loses 0.01 alpha.
        for(int i = 0; i < NetDust.Length; i++)
        {
            float distance = Vector2.Distance(currObj.transform.position, NetDust[i].transform.position);
            if (distance < 2)
            {
                print("------------------------------CALL-----------------------");
                    settingsMngr.PlayParticleSnd(8);
                    NetDust[i].setAlpha(NetDust[i].getAlpha() - 0.01f);
                if (NetDust[i].getAlpha() < 0.1f)
                {
                    // Snapping to 0 below 0.1 keeps a finished patch fully hidden.
                    NetDust[i].setAlpha(0f);
                }
                else
                {
                    Loader.SetActive(true);
                    // The bar grows by 0.0035 per event in range and is clamped at x scale 1.
                    if(LoaderBar.GetScale().x > 1f)
                    {
                        LoaderBar.SetScale(1f, 1f, 1f);
                    }
                    else
                    {
                        LoaderBar.SetScale(LoaderBar.GetScale().x + 0.0035f, 1f, 1f);
                    }
                   
                }
                // Completion needs all three patches under 0.1, so NetDust must hold at least
                // three entries. It then hides PropArr[3], brings in PropArr[4], and
                // OnComplete2(4) points it at NetObj.
                if((NetDust[0].getAlpha() < 0.1f && NetDust[1].getAlpha() < 0.1f) && NetDust[2].getAlpha() < 0.1f)
                    {
                    Loader.SetActive(false);
                    LoaderBar.SetScale(0f, 1f, 1f);
                    settingsMngr.StopSounds();
                    PropArr[3].SetActive(false);
                    PropArr[4].moveTo(DustBinEndpos, InnerPos, 1f, gameObject, "OnComplete2",4);
                    currObj.transform.GetChild(0).GetComponent<ParticleSystem>().gameObject.SetActive(false);
                    // One clearing ends the stage, even with another patch still in reach.
                    break;
                    }
                    else
                    {
                    print("------------------------------CALL--------1111111111111111---------------");
                    currObj.transform.GetChild(0).GetComponent<ParticleSystem>().gameObject.SetActive(true);
                    }
            }

           
        }
    }

    public void SprayCleanBeginDrag(GameObject obj)
    {
        HandAnim.HideHand();
        currObj = obj;
        Pos = currObj.transform.position;
    }

    public void SprayCleanEnddrag()
    {
        settingsMngr.StopSounds();
        currObj.transform.GetChild(0).GetComponent<ParticleSystem>().gameObject.SetActive(false);
        currObj.transform.position = Pos;
    }

    public void FinalNetDrag()
    {
        HandAnim.HideHand();
        currObj.getMousePosition();
    }

    public void FinalNetBeginDrag(GameObject obj)
    {
        HandAnim.HideHand();
        currObj = obj;
        Pos = currObj.transform.position;
    }
    public void FinalNetEnddrag()
    {
        float distance = Vector2.Distance(currObj.transform.position, NetObj.transform.position);
        // The final drop counts within 2 units of NetObj; it shows the finished net, ball,
        // particles and next button.
        if (distance < 2)
        {
            HandAnim.HideHand();
            settingsMngr.LevelFinishSnd();
            settingsMngr.DropSnd();
            currObj.SetActive(false);
            FinalNet.SetActive(true);
            Ball.SetActive(true);
            FinalPart.SetActive(true);
            NextBtn.SetActive(true);
        }
        currObj.transform.position = Pos;
    }
}
