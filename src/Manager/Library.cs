/*
 * Loads the list of categories from a JSON file in StreamingAssets and keeps the one the player is
 * browsing. Start waits for FileReader and asks it to read configFile with this object as the
 * callback. OnFileRead parses the text into categorySet and sets isReady. Selection, paging and
 * leaderboard scoring read categorySet, so they need isReady first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Bridge;

namespace TeltaNix.Manager
{
    public class Library : Singleton<Library>, IFileReadResponse
    {
        public string configFile;
        public bool showCategoryPanel = true;
        
        public bool isReady { get; protected set; }     // 讀取類別資料
        public virtual CategorySet categorySet { get; protected set; }    // 類別集合
        public virtual Category current { get; protected set; }          // 目前類別

        protected override void Awake()
        {
            base.Awake();
            
            // Kept across scene loads, so the loaded set and the selected category persist between
            // scenes.
            DontDestroyOnLoad(gameObject);
        }

        protected virtual IEnumerator Start()
        {
            isReady = false;
            
            while (FileReader.instance == null || !FileReader.instance.IsReady())
            {
                yield return new WaitForEndOfFrame();
            }
            
            // 讀取類別檔案
            FileReader.instance.ReadText(Application.streamingAssetsPath, configFile, this);
        }
        
        /// <summary>
        /// 加入 present Index
        /// </summary>
        /// <param name="index">目前畫面類別數</param>
        public virtual void SelectCategory(int index = 0)
        {
            if (current != null)
            {
                current.Clear();
            }
            
            // An out-of-range index clears the previous category but keeps it as current.
            if ( categorySet.set.Length > index)
            {
                current = categorySet.set[index];
                current.Initialize();
            }
        }

        /// <summary>
        /// 進入某一個項目
        /// </summary>
        public virtual void SetCurrentStage(int index)
        {
            if (current != null)
            {
                current.SetCurrentStage(index);
            }
        }
        
        public virtual void UpdateLeaderboard()
        {
            if (Singleton<ServicesManager>.IsInstanceExists)
            {
                Singleton<ServicesManager>.instance.SubmitScore(GetTotalProgress(), 0);
            }
        }

        /// <summary>
        /// Sums every star digit of every category: progress "31" and "2" give 6. Categories never
        /// initialized have null progress and add nothing.
        /// </summary>
        protected virtual int GetTotalProgress()
		{
            int score = 0;

            foreach (var category in categorySet.set)
            {
                if (category.progress != null)
                {
                    for (int i = 0; i < category.progress.Length; i++)
                    {
                        score += int.Parse(category.progress.Substring(i, 1));
                    }
                }
            }

            return score;
        }
        
        /// <summary>
        /// 確認是否還有下一頁
        /// </summary>
        public virtual bool HasMore(int index)
        {
            // False until a category is selected and initialized; after that, true for indices
            // below itemCount.
            return current != null && current.isReady ? (index < current.itemCount) : false;
        }
        
        public virtual void OnFileRead(object body)
        {
            categorySet = JsonUtility.FromJson<CategorySet>((string)body);
            
            // When parsing yields null, isReady stays false and the raw text is logged.
            if (categorySet != null)
            {
                isReady = true;
            }
            else
            {
                Debug.LogErrorFormat("[Json parse error. [{0}]", body);
            }
        }
    }
}
