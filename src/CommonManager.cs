/*
 * Shared static helpers and game-wide state for the menus and levels. They cover random
 * permutations, sizing a UI Image from a sprite, building prefab instances, splitting a money
 * total into coin objects, coin and level progress kept in PlayerPrefs, and stacking up to four
 * buttons inside a panel. SetSpriteG stores the panel, container and button references in statics;
 * checkHeight and setPosition then read them, so SetSpriteG must be called first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonManager : MonoBehaviour
{
    #region Common Varibales
    public static Sprite[] dress = new Sprite[8];
    /// <summary>
    /// Reward coin amounts indexed by level number.
    /// </summary>
    public static int[] levelCoin = new int[] { 25, 30, 10, 50, 15, 100, 20, 20, 5, 5, 10 };
    public static int curCharId = 0;
    public static int curLevel = -1;
    public static int curCoinCounter = 0;
    public static int curMenu = 0;
    public static string[] levelsComplete;
    public static GameObject panel3, resize;
    public static GameObject[] Btns;
    public static Sprite[] panel3props;
    public static float btnHeight, btnSpace, parentStartY;
    /// <summary>
    /// Holds the measured rect of each button for checkHeight, so Btns can have at most 4 entries.
    /// </summary>
    public static Rect[] pos = new Rect[4];
    #endregion

    //-------Method which generates Random Number as Array-----------
    public static int[] GenerateRandArray1(int[] ary, int maxN)
    {
        // Draws without replacement from the list 0..maxN-1, so ary gets a random permutation; for
        // maxN 3 it could be {2,0,1}. ary must have at least maxN slots.
        int randNum = 0;
        List<int> tmpList = new List<int>();
        for (int i = 0; i < maxN; i++)
        {
            tmpList.Add(i);
        }
        for (int i = 0; i < maxN; i++)
        {
            randNum = Random.Range(0, tmpList.Count);
            ary[i] = tmpList[randNum];
            tmpList.RemoveAt(randNum);
        }
        return ary;
    }
    //---------------Set Sprite to a UI Image Container-------------
    public static GameObject SetSprite(GameObject obj, Sprite spr, float ratio = 100f)
    {
        float t_width = 0f, t_height = 0f;
        obj.GetComponent<Image>().sprite = spr;
        // The size is the sprite's world-unit bounds times ratio; a sprite 2.56 units wide at
        // ratio 100 becomes 256 wide.
        t_width = spr.bounds.size.x * ratio;
        t_height = spr.bounds.size.y * ratio;
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(t_width, t_height);
        return obj;
    }
    //----------Method to create Game Object from Prefab------------
    public static GameObject CreateGameObject(GameObject obj, Sprite spr, Vector3 pos, Transform parentObj, int itemID = 0, float ratio = 100f, int groupID = 0)
    {
        GameObject go;
        go = Instantiate(obj, pos, Quaternion.identity);
        // Setting parent keeps world scale, so localScale is then set back to the prefab's own
        // scale.
        go.transform.parent = parentObj;
        go.transform.localScale = obj.GetScale();
        // The prefab must carry ObjManager and Image. The instance is named after itemID, which
        // other code can parse back from the name.
        ObjManager objMgr = go.GetComponent<ObjManager>();
        objMgr.myID = itemID;
        objMgr.myGroup = groupID;
        go.name = itemID.ToString();
        go.SetActive(true);
        return SetSprite(go, spr, ratio);

    }
    public static GameObject CreateGameObject(GameObject obj, Sprite spr, Vector3 pos, Transform parentObj, float ratio = 100f)
    {
        GameObject go;
        go = Instantiate(obj, pos, Quaternion.identity);
        go.transform.parent = parentObj;
        go.transform.localScale = obj.GetScale();
        go.SetActive(true);
        return SetSprite(go, spr, ratio);
    }
    public static GameObject CreateGameObject(GameObject obj, Vector3 pos, Transform parentObj, float ratio = 100f)
    {
        GameObject go;
        go = Instantiate(obj, pos, Quaternion.identity);
        go.transform.parent = parentObj;
        go.transform.localScale = obj.GetScale();
        go.SetActive(true);
        return go;
    }
    //----------Method to generate and spread randomly-----------
    public static GameObject[] GenerateMoney(int totalValue, GameObject runTimeObj, Sprite[] moneySprs, int[] moneyVal, Transform parentObj, float spriteRatio = 100f)
    {
        List<GameObject> tmpList = new List<GameObject>();
        // Greedy split from the last denomination down, which assumes moneyVal is in ascending
        // order. For a total of 37 with values {1,5,10,20}, it makes 20, 10, 5, 1, 1. Any
        // remainder below the smallest value makes no object.
        for (int i = moneyVal.Length - 1; i >= 0; i--)
        {
            if (totalValue <= 0)
                break;
            while (totalValue >= moneyVal[i])
            {
                totalValue -= moneyVal[i];

                Vector3 pos = parentObj.transform.position;
                // These are integer Range calls with an exclusive max, so each offset is either -1
                // or 0.
                float posX = Random.Range(-1, 1); float posY = Random.Range(-1, 1);
                pos = new Vector3(pos.x + posX, pos.y + posY, pos.z);
                // groupID is the denomination index, so coins of the same value share a group.
                tmpList.Add(CreateGameObject(runTimeObj, moneySprs[i], pos, parentObj, moneyVal[i], spriteRatio, i));
            }
        }
        return tmpList.ToArray();
    }
    //----------Method to Animate Player Eyes---------------
    public static Animator EyeControl(Animator ac, string stateName)
    {
        // The state only plays if layer 0 is not already in it, so repeated calls do not restart
        // the animation.
        if (ac.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
        }
        else
        {
            ac.Play(stateName);
        }
        return ac;
    }
    public static void AddCoins(int n)
    {
        int curCount = PlayerPrefs.GetInt("CoinCount", 0);
        curCount = curCount + n;
        PlayerPrefs.SetInt("CoinCount", curCount);
    }
    public static void RemoveCoins(int n)
    {
        int curCount = PlayerPrefs.GetInt("CoinCount", 0);
        // No lower bound is applied, so the stored total can drop below zero.
        curCount = curCount - n;
        PlayerPrefs.SetInt("CoinCount", curCount);
    }
    public static void UpdateLevels(string levelName,int n)
    {
        // The level record is a string with one character per level; setting index n to "1" marks
        // that level done, so "0100" with n 2 becomes "0110". n must be less than the stored
        // length.
        string tmpStr = string.Empty;
        tmpStr = PlayerPrefs.GetString(levelName);
        levelsComplete = new string[tmpStr.Length];
        for (int i = 0; i < tmpStr.Length; i++)
        {
            levelsComplete[i] = tmpStr[i].ToString();
        }
        levelsComplete[n] = "1";
        tmpStr = string.Empty;
        for (int i = 0; i < levelsComplete.Length; i++)
        {
            tmpStr = tmpStr + levelsComplete[i];
        }
        PlayerPrefs.SetString(levelName, tmpStr);
        print("STR " + tmpStr);
    }

    //----------Method to Set Sprite to UI Image and to handle button resizig---------
    public static GameObject SetSpriteG(GameObject obj, Sprite spr, GameObject _panel3, GameObject _resize,GameObject[] _Btns)
    {
        panel3 = _panel3; resize = _resize; Btns = _Btns;
        float t_width = 0f, t_height = 0f;
        obj.GetComponent<Image>().sprite = spr;
        // The sprite is first sized at 130 per world unit, then fitted to a width of exactly 130
        // with the height floored by the aspect ratio; a 2×1 sprite becomes 260×130, then 130×65.
        t_width = spr.bounds.size.x * 130f;
        t_height = spr.bounds.size.y * 130f;

        float aspRatio = t_width / t_height;
        while (t_width > 130)
        { t_width--; }
        t_width = 130f;
        t_height = t_width / aspRatio;
        t_height = Mathf.Floor(t_height);
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(t_width, t_height);
        return obj;
    }
    public static GameObject resizeButtons(GameObject obj, Rect rect)
    {
        float t_width = 0f, t_height = 0f;

        t_width = rect.width;
        t_height = rect.height;
        float aspRatio = t_width / t_height;
        // Shrinks the width by one unit and keeps the aspect ratio, with the height floored;
        // checkHeight calls this over and over until the buttons fit.
        t_width = t_width - 1;
        t_height = t_width / aspRatio;
        t_height = Mathf.Floor(t_height);
        obj.GetComponent<RectTransform>().sizeDelta = new Vector2(t_width, t_height);
        return obj;
    }
    public static void checkHeight()
    {
        float height = 0;
        for (int i = 0; i < Btns.Length; i++)
        {
            pos[i] = Btns[i].GetComponent<RectTransform>().rect;
            height += pos[i].height;
        }

        btnHeight = height;
        // The spacing is the panel height, less 77 and the total button height, split over
        // Length+1 gaps.
        btnSpace = (panel3.GetComponent<RectTransform>().rect.height - 77 - btnHeight) / (Btns.Length + 1);

        // Fitting needs at least 3 units per gap. If the buttons are too tall, each one shrinks by
        // 1 and the check runs again, so one recursion happens per unit shrunk.
        float tmpHeight = panel3.GetComponent<RectTransform>().rect.height - 77 - ((Btns.Length + 1) * 3);

        if (height > tmpHeight)
        {
            for (int i = 0; i < Btns.Length; i++)
            {
                resizeButtons(Btns[i], pos[i]);
            }
            checkHeight();
        }
        else
            setPosition();
    }
    public static void setPosition()
    {
        // Buttons stack top-down: the first sits half its height below the origin, and each next
        // one sits below the previous by both half-heights plus btnSpace.
        Btns[0].transform.localPosition = new Vector3(0, -(Btns[0].GetComponent<RectTransform>().rect.height / 2), 0);
        for (int i = 1; i < Btns.Length; i++)
        {
            float tmpPos = Btns[i - 1].GetComponent<RectTransform>().anchoredPosition.y - (((Btns[i - 1].GetComponent<RectTransform>().rect.height / 2) + btnSpace + (Btns[i].GetComponent<RectTransform>().rect.height / 2)));
            Btns[i].transform.localPosition = new Vector3(0, tmpPos, 0);
        }
        // The stack's leftover vertical space is halved to centre the resize container below
        // parentStartY.
        float tmpHeight = (panel3.GetComponent<RectTransform>().rect.height - 77 - (btnHeight + (btnSpace * (Btns.Length - 1)))) / 2;
        resize.transform.localPosition = new Vector3(0, parentStartY - tmpHeight, 0);
    }
}
