/*
 * Shows the Facebook friend ranking in a scrolling list that reuses a small pool of row objects
 * instead of one per entry. Start caches the rect transforms; Initialize then sorts the ranking,
 * builds the pool with FillPool and fills the rows from the top. PanelQueue keeps the pooled rows
 * ordered from top to bottom. As the container scrolls, Refresh finds the top row's index, moves
 * rows that left one edge to the other edge, and RefreshPanels rewrites their contents from the
 * ranking starting at that index.
 */
using System.Collections.Generic;
using Assets.Scripts.GUIv2;
using UnityEngine;
using UnityEngine.UI;

internal class LeaderboardController : MonoBehaviour {

    public List<GameObject> ActiveLeaderboardPanels;
    public ReversibleQueue<GameObject> PanelQueue;
    public GameObject LeaderboardPanelsParent;
    public GameObject FacebookLockParent;
    public GameObject PanelContainer;
    public GameObject PanelPrefab;
    public GameObject PanelView;
    public Sprite PlayerHighlightSprite;
    public Text RewardText;
    RectTransform containerTf;
    RectTransform prefabTf;
    RectTransform viewTf;

    float prefabHeight;
    float viewHeight;
    float containerHeight;

    /// <summary>
    /// One-based ranking index shown in the top row; starts at 1 to match the first
    /// RefreshPanels(1).
    /// </summary>
    int previousPosition = 1;
    int numberOfPanelsPerScreen;
    int numberOfEntries;

    bool isInit;


    public void Start()
    {
        PanelQueue = new ReversibleQueue<GameObject>();

        containerTf = PanelContainer.GetComponent<RectTransform>();

        prefabTf = PanelPrefab.GetComponent<RectTransform>();

        viewTf = PanelView.GetComponent<RectTransform>();

        prefabHeight = prefabTf.rect.height;

        viewHeight = viewTf.rect.height;
        
        // Asks the WebCommunication on the main camera to fetch scores.
        Camera.main.GetComponent<WebCommunication>().RefreshScores();
    }


    public void Refresh()
    {
        if (numberOfEntries > numberOfPanelsPerScreen)
        {
            containerTf = PanelContainer.GetComponent<RectTransform>();
            prefabTf = PanelPrefab.GetComponent<RectTransform>();

            // Position is the one-based index of the top row, taken from the scroll offset in row
            // heights and clamped. E.g. with a 20-row container and a 5-row view, the upper bound
            // is 20 - 5 = 15.
            int position = Mathf.Clamp(Mathf.CeilToInt((prefabTf.InverseTransformPoint(containerTf.anchoredPosition).y - prefabTf.rect.height / 2) / prefabTf.rect.height), 1, Mathf.CeilToInt(containerTf.rect.height / prefabTf.rect.height) - Mathf.CeilToInt(viewTf.rect.height / prefabTf.rect.height));

            // Acts only when the top index changed and the container has not moved past its full
            // height.
            if (position != previousPosition && position > 0)
            {
                if(containerTf.anchoredPosition.y < containerHeight){

                    if (position < previousPosition)
                    {
                        // Scrolling up: reversing puts the bottom row at the front and the top row
                        // at the back, so each dequeued bottom row is placed one row height above
                        // the current top and enqueued as the new top; the second Reverse restores
                        // top-to-bottom order.
                        PanelQueue.Reverse();

                        for (int i = 0; i < previousPosition - position; i++)
                        {
                            var entry = PanelQueue.Dequeue();
                            var entryTf = entry.GetComponent<RectTransform>();
                            entryTf.anchoredPosition = new Vector2(entryTf.anchoredPosition.x, PanelQueue.ToArray()[PanelQueue.Count - 1].GetComponent<RectTransform>().anchoredPosition.y + prefabHeight);

                            PanelQueue.Enqueue(entry);
                        }

                        PanelQueue.Reverse();
                    }
                    else if (position > previousPosition)
                    {
                        // Scrolling down: each top row is taken off the front, placed one row
                        // height below the current bottom row and enqueued as the new bottom. E.g.
                        // moving from 3 to 5 recycles two rows.
                        for (int i = 0; i < position - previousPosition; i++)
                        {
                            var entry = PanelQueue.Dequeue();
                            var entryTf = entry.GetComponent<RectTransform>();
                            entryTf.anchoredPosition = new Vector2(entryTf.anchoredPosition.x, PanelQueue.ToArray()[PanelQueue.Count - 1].GetComponent<RectTransform>().anchoredPosition.y - prefabHeight);

                            PanelQueue.Enqueue(entry);
                        }
                    }

                    RefreshPanels(position);
                }
            }

            previousPosition = position;
        }
    }

    public void RefreshPanels(int position)
    {
        // Converts the one-based top index to a zero-based ranking index; queue row i shows
        // ranking position + i, and filling stops once the ranking runs out, leaving later rows as
        // they were.
        position--;
        var panels = PanelQueue.ToArray();
        for (int i = 0; i < panels.Length; i++)
        {
            var leaderboardEntry = panels[i].GetComponent<LeaderboardEntry>();

            if(StaticData.FacebookMeRanking.Count - 1 < position + i)
                break;
            
            leaderboardEntry.Name.text = StaticData.FacebookMeRanking[position + i].User.FirstName;
            leaderboardEntry.Score.text = StaticData.FacebookMeRanking[position + i].score;
            leaderboardEntry.Icon.sprite = StaticData.FacebookMeRanking[position + i].User.picture;

            // The player's own entry gets the highlight sprite; a row that held the player before
            // goes back to the striped backdrop, shown when its ranking index is even.
            if (StaticData.FacebookMeRanking[position + i] == StaticData.FacebookMe.Ranking)
            {
                leaderboardEntry.EvenBackdrop.gameObject.SetActive(true);
                leaderboardEntry.EvenBackdrop.overrideSprite = PlayerHighlightSprite;
                leaderboardEntry.IsPlayer = true;
            }
            else
            {
                if(leaderboardEntry.IsPlayer){
                    leaderboardEntry.EvenBackdrop.overrideSprite = null;
                    leaderboardEntry.EvenBackdrop.gameObject.SetActive((i + position) % 2 == 0);
                    leaderboardEntry.IsPlayer = false;
                }
            }
        }
    }

    public void FillPool()
    {
        prefabHeight = prefabTf.rect.height;

        viewHeight = viewTf.rect.height;

        var number = Mathf.CeilToInt(viewHeight / prefabHeight);
        numberOfPanelsPerScreen = number;

        // Fewer rankings than fit in the view means one row per ranking; otherwise one spare row
        // is added for rows partly visible while scrolling.
        number = StaticData.FacebookMeRanking.Count < number ? StaticData.FacebookMeRanking.Count : number + 1;

        // A scrolling pool of odd size is made even, so a row moved from one edge to the other
        // jumps an even number of places and keeps its stripe. E.g. a view 3.5 rows tall gives 4,
        // plus one is 5, made 6.
        number = number % 2 != 0 && number > numberOfPanelsPerScreen ? number + 1 : number;

        // The container is sized for every ranking, so the scroll range covers the whole list even
        // though only the pooled rows exist.
        containerTf.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, StaticData.FacebookMeRanking.Count * prefabHeight);

        numberOfEntries = StaticData.FacebookMeRanking.Count;

        containerHeight = containerTf.rect.height;

        for (int i = ActiveLeaderboardPanels.Count; i < number; i++)
        {
            var panel = Instantiate(PanelPrefab);
            panel.transform.parent = PanelContainer.transform;
            panel.transform.localScale = Vector3.one;
            panel.transform.localRotation = Quaternion.identity;

            var panelTf = panel.GetComponent<RectTransform>();
            
            // Rows go downward from the container's top, each centred in its slot: row 2 with
            // height 100 sits at y = -250.
            panelTf.anchoredPosition = new Vector2(containerTf.anchoredPosition.x + containerTf.rect.width / 2.0f, i * -prefabHeight - prefabHeight / 2);
            panelTf.transform.localPosition = new Vector3(panelTf.transform.localPosition.x, panelTf.transform.localPosition.y, 0.0f);

            if (i % 2 == 0)
            {
                panelTf.GetComponent<LeaderboardEntry>().EvenBackdrop.gameObject.SetActive(true);
            }

            PanelQueue.Enqueue(panel);
        }
    }

    public void UpdatePanels()
    {
        List<FBRanking> rankings = StaticData.FacebookMeRanking;

        // Sorts the shared StaticData list in place, highest scoreValue first; equal scores
        // compare as 0.
        rankings.Sort((ranking, ranking1) =>
        {
            if (ranking.scoreValue > ranking1.scoreValue)
            {
                return -1;
            }
            if (ranking.scoreValue < ranking1.scoreValue)
            {
                return 1;
            }
            return 0;
        });
    }

    public void Initialize()
    {
        // Either the rows or the Facebook lock is shown on every call, depending on whether
        // Facebook is initialized and logged in.
        LeaderboardPanelsParent.SetActive(FB.IsInitialized && FB.IsLoggedIn);
        FacebookLockParent.SetActive(!(FB.IsInitialized && FB.IsLoggedIn));
        RewardText.text = "+12 " + LanguageManager.Get("amber");

        if (isInit || !FB.IsInitialized || !FB.IsLoggedIn) return;
        
        isInit = true;

        UpdatePanels();
        FillPool();

        RefreshPanels(1);
    }

    public void FacebookConnectClicked()
    {
        Camera.main.GetComponent<WebCommunication>().InitializeFacebook();
        VillageInterfaceManager.ClosePanel();
    }
}
