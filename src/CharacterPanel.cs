/*
 * Runs a swipe-driven character picker. Awake spawns one model per prefab in a row under a shared
 * anchor, and OnEnable starts a loop of three coroutines: wait for a press, read the drag
 * direction, then slide the anchor to the chosen model. The selected model is scaled to 1.2 and
 * the rest to 0.6, and after each move the side labels are rebuilt from the lock state and store
 * prices. The select button either switches to an unlocked character or starts a purchase for a
 * locked one with a price, and PurchaseOK unlocks it, plays an effect and refreshes the labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterPanel : MonoBehaviour
{
    /// <summary>
    /// Prefab order fixes each character's slot: players and points are filled in the same loop, so
    /// index i means the same character in all three lists.
    /// </summary>
    public List<Character> playerPrefabs;
    public Transform characterAnchor;
    private Vector3 mouseDownPos;
    public Light characterLight;
    public UILabel characterName;
    public UISprite selButtonBg;
    public UILabel priceLabel;
    public UILabel countLabel;
    public GameObject unLockEffect;

    /// <summary>
    /// players[i] is centred when the anchor sits at points[i].
    /// </summary>
    List<Character> players;
    List<Vector3> points;
    float charGap = 0.56f;
    /// <summary>
    /// indexSelect is the slot being moved to or shown, and latestIndexSelect is the slot centred
    /// before the move, so MoveToPoint knows which model to shrink.
    /// </summary>
    int indexSelect;
    int latestIndexSelect;

    void Awake()
    {
        players = new List<Character>();
        points = new List<Vector3>();

        characterAnchor.localPosition = new Vector3(0, -0.25f, -0.8f);

        for (int i = 0; i < playerPrefabs.Count; i++)
        {
            Character p = GameObject.Instantiate(playerPrefabs[i]);
            p.transform.parent = characterAnchor;
            p.transform.localPosition = new Vector3(i * charGap, 0, 0);
            // Each stop is the negative of the model's offset, so moving the anchor there cancels
            // the shift along x; for i = 2 the model sits at local x 1.12 and its stop is x -1.12.
            points.Add(new Vector3(-i * charGap, -0.2f, -0.8f));
            players.Add(p);

            // Only the current character starts at 1.2; if no id matches, indexSelect stays 0 and
            // every model starts at 0.6.
            if (GameManager.Instance.CurrentCharacterId.Equals(p.id))
            {
                indexSelect = i;
                p.transform.localScale = Vector3.one * 1.2f;
            }
            else
            {
                p.transform.localScale = Vector3.one * 0.6f;
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        unLockEffect.SetActive(false);
        characterLight.gameObject.SetActive(true);
        characterAnchor.gameObject.SetActive(true);

        // 得到当前的索引
        for (int i = 0; i < players.Count; i++)
        {
            if (GameManager.Instance.CurrentCharacterId.Equals(players[i].id))
            {
                indexSelect = i;
            }
        }

        // The anchor jumps to the current slot without animation, and latestIndexSelect is synced
        // so the first swipe shrinks the right model.
        characterAnchor.position = points[indexSelect];
        latestIndexSelect = indexSelect;

        UpdateCharacters();
        ChangeUIState();

        // Deactivating the GameObject stops its coroutines, so each enable begins one fresh input
        // loop.
        StartCoroutine(WaitInput());
    }

    public void UpdateCharacters()
    {
        for (int i = 0; i < players.Count; i++)
        {
            Character p = players[i];

            // A character counts as unlocked only when its stored value prints exactly as "True";
            // any other value locks it before UpdateCharacter redraws it.
            if (GameManager.Instance.characterData[p.id].ToString().Equals("True"))
            {
                p.isLock = false;
            }
            else
            {
                p.isLock = true;
            }
            p.UpdateCharacter();
        }
    }

    public void setCharactersPrice()
    {
        Hashtable pricesht = SDKManager.Instance.GetAllProductPrice();
        if (pricesht == null || pricesht.Count <= 0) return;
        for (int i = 0; i < players.Count; i++)
        {
            Character p = players[i];
            // The product id is a fixed prefix plus the character id; characters missing from the
            // table, or an empty or null table, keep their previous price text.
            string productId = "com.meltavik.loopcar.character" + p.id;
            if (pricesht[productId] != null)
            {
                p.priceFormat = pricesht[productId].ToString();
            }
        }
    }

    void OnDisable()
    {
        if (characterLight)
        {
            characterLight.gameObject.SetActive(false);
        }

        if (unLockEffect)
        {
            unLockEffect.SetActive(false);
        }

        if (characterAnchor)
        {
            characterAnchor.gameObject.SetActive(false);
        }

        // Cancels a pending SetDisableEffect from PurchaseOK so it cannot fire after the panel
        // closes.
        CancelInvoke("SetDisableEffect");
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Polls each frame until the primary button goes down and stores the press position, which
    /// SelectDirection measures against.
    /// </summary>
    IEnumerator WaitInput()
    {
        bool input = false;
        while (!input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownPos = Input.mousePosition;
                input = true;
            }
            yield return 0;
        }
        StartCoroutine(SelectDirection());
    }

    IEnumerator SelectDirection()
    {
        bool input = false;
        while (!input)
        {
            // A drag of more than 40 pixels to the left advances to the next slot and one to the
            // right goes back, each clamped to the list ends; releasing before either keeps the
            // same slot.
            if ((Input.mousePosition.x - mouseDownPos.x) < -40)
            {
                indexSelect++;
                if (indexSelect >= players.Count - 1)
                {
                    indexSelect = players.Count - 1;
                }
                input = true;
            }
            if ((Input.mousePosition.x - mouseDownPos.x) > 40)
            {
                indexSelect--;
                if (indexSelect <= 0)
                {
                    indexSelect = 0;
                }
                input = true;
            }
            if (Input.GetMouseButtonUp(0))
            {
                input = true;
            }
            yield return 0;
        }
        // MoveToPoint also runs after a plain tap; the anchor is then already at its stop, so it
        // only snaps, refreshes the labels and plays the tick.
        StartCoroutine(MoveToPoint());
    }

    IEnumerator MoveToPoint()
    {
        // Each frame closes 10 * deltaTime of the remaining gap, about a sixth at 60 fps; the
        // scales move at the same rate but stop wherever they are once the position arrives,
        // because only distance is tested.
        while (Vector3.Distance(characterAnchor.position, points[indexSelect]) > 0.01f)
        {
            characterAnchor.position = Vector3.Lerp(characterAnchor.position, points[indexSelect]
                , 10 * Time.deltaTime);
            players[latestIndexSelect].gameObject.transform.localScale = Vector3.Lerp(players[latestIndexSelect].gameObject.transform.localScale
            , Vector3.one * 0.6f, 10 * Time.deltaTime);
            players[indexSelect].gameObject.transform.localScale = Vector3.Lerp(players[indexSelect].gameObject.transform.localScale
            , Vector3.one * 1.2f, 10 * Time.deltaTime);

            yield return 0;
        }
        // Snapping to the exact stop and recording it in latestIndexSelect prepares the next move;
        // control then returns to WaitInput.
        characterAnchor.position = points[indexSelect];
        latestIndexSelect = indexSelect;
        // 刷新右侧面板上的ui
        ChangeUIState();

        SoundManager.Instance.PlaySound(SoundManager.Instance.tick, true, 1f);
        StartCoroutine(WaitInput());
    }

    void ChangeUIState()
    {
        characterName.text = players[indexSelect].name;
        // Shows unlocked characters over the prefab count, for example 3/8.
        countLabel.text = GameManager.Instance.GetUnlockCharacterNum() + "/" + playerPrefabs.Count;
        priceLabel.gameObject.SetActive(false);
        selButtonBg.gameObject.SetActive(false);

        // Prices are fetched on every refresh, so a price table that arrives later shows up after
        // the next move.
        setCharactersPrice();

        // A locked character with no price text shows the lock icon, one with a price shows the
        // price label, and an unlocked one shows the select icon.
        if (players[indexSelect].isLock)
        {
            if (players[indexSelect].priceFormat.Equals(string.Empty))
            {
                selButtonBg.gameObject.SetActive(true);
                selButtonBg.spriteName = "lock";
            }
            else
            {
                priceLabel.gameObject.SetActive(true);

                priceLabel.text = players[indexSelect].priceFormat;
            }
        }
        else
        {
            selButtonBg.gameObject.SetActive(true);
            selButtonBg.spriteName = "ButtonIcons_09";
        }
    }

    /// <summary>
    /// Unlocked: reselecting the current character returns to the start panel, while picking
    /// another one stores it and restarts the game; both close this panel. Locked: it is bought
    /// only when it has price text.
    /// </summary>
    public void CharacterSel()
    {
        if (!players[indexSelect].isLock)
        {
            if (players[indexSelect].id == GameManager.Instance.CurrentCharacterId)
            {
                GameManager.Instance.startPanel.Show();
            }
            else
            {
                GameManager.Instance.CurrentCharacterId = players[indexSelect].id;
                GameManager.Instance.RestartGame(0f);
            }
            gameObject.SetActive(false);
        }
        else if (!players[indexSelect].priceFormat.Equals(string.Empty))
        {
            if (GameManager.Instance.IsDebug)
            {
                // Debug mode skips the store and passes the bare character id; PurchaseOK keeps
                // the last three characters, so a three-character id passes through unchanged.
                PurchaseOK(players[indexSelect].id);
            }
            else
            {
                SDKManager.Instance.Purchase("com.meltavik.loopcar.character" + players[indexSelect].id, true);
            }
        }
    }

    /// <summary>
    /// Unlocks through GameManager and refreshes the labels, without the effect or model redraw
    /// that PurchaseOK adds.
    /// </summary>
    public void RestoreOK(string iapId)
    {
        // The character id is the last three characters of the product id, so an id ending in
        // "004" unlocks character "004"; ids shorter than three characters throw.
        string characterId = iapId.Substring(iapId.Length - 3, 3);

        GameManager.Instance.UnLockCharacterById(characterId);

        ChangeUIState();

        SoundManager.Instance.PlaySound(SoundManager.Instance.unlock, true, 1f);
    }
    public void PurchaseOK(string iapId)
    {
        Debug.Log("PurchaseOK iapId==" + iapId);
        PlayerPrefs.SetInt("meltavik_vip", 1);
        PlayerPrefs.Save();

        string characterId = iapId.Substring(iapId.Length - 3, 3);

        GameManager.Instance.UnLockCharacterById(characterId);

        // The unlock effect stays on for three seconds until SetDisableEffect hides it.
        if (unLockEffect)
        {
            unLockEffect.SetActive(true);
            Invoke("SetDisableEffect", 3f);
        }

        // The selected model is unlocked locally at once, so ChangeUIState below shows the select
        // icon.
        players[indexSelect].isLock = false;
        players[indexSelect].UpdateCharacter();

        players[indexSelect].SpeedUp();

        ChangeUIState();

        SoundManager.Instance.PlaySound(SoundManager.Instance.unlock, true, 1f);
    }

    private void SetDisableEffect()
    {
        if (unLockEffect)
        {
            unLockEffect.SetActive(false);
        }
    }

    void ButtonClose()
    {
        gameObject.SetActive(false);
        GameManager.Instance.startPanel.Show();
    }
}
