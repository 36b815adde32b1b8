/*
 * Tracks progress through the stages of one category as a string with one digit per cleared stage,
 * the digit at index i being the stars earned on stage i. Initialize loads that string from
 * PlayerDataManager. UpdateProgress raises or appends a digit, saves the string back and fires the
 * shared ProgressUpdated event. Subclasses can override any member, such as GetData, which returns
 * null here.
 */
using System;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// 類別群
    /// 使用者可以自己調整類別進度偵測方式
    /// 
    /// 此物件可能會經常重新分配記憶體，故不需使用 Singleton。
    /// </summary>
    [Serializable]
    public class Category
    {
        public string categoryName; // 類別名稱，並與 PlayerPrefs 存取關身
        public int itemCount;       // 物件數量
        public int itemPerPage;     // 每頁物件數
        public static event Action ProgressUpdated;     // 進度更新事件

        /// <summary>
        /// 進度
        /// '0' 於未完成
        /// '1' 為已完成
        /// index 為類別編號
        /// </summary>
        public virtual string progress { get; protected set; }
        public virtual int currentStage { get; protected set; }
        /// <summary>
        /// 類別是否已初始化
        /// </summary>
        public virtual bool isReady { get; protected set; }
        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Initialize()
        {
            // progress stays null when the manager is absent, and every later call that reads
            // progress.Length needs Initialize to have loaded it first.
            if (Singleton<TeltaNix.GameSave.PlayerDataManager>.instance != null)
            {
                progress = GetProgress();
            }

            if (progress == null)
            {
                Debug.LogError("[Category.Initialize] Shooting.PlayerDataManager.instance is null.");
            }

            currentStage = 0;
            isReady = true;
        }
        public virtual void Clear()
        {
        }
        
        /// <summary>
        /// 取得進度
        /// </summary>
        public virtual string GetProgress()
        {
            if (Singleton<TeltaNix.GameSave.PlayerDataManager>.IsInstanceExists)
            {
                return Singleton<TeltaNix.GameSave.PlayerDataManager>.instance.GetProgress();
            }
            
            return null;
        }
        
        /// <summary>
        /// 取得類別物件
        /// 
        /// 需回傳讀取結果
        /// </summary>
        public virtual object GetData(int stage)
        {
            return null;
        }
        
        /// <summary>
        /// 設定目前類別
        /// </summary>
        public virtual void SetCurrentStage(int stage)
        {
            currentStage = stage;
        }
        
        /// <summary>
        /// 檢查類別是否為新進度
        /// 
        /// 若類別進度資料中沒有此小項時，則為新進度
        /// </summary>
        public virtual bool IsNewProgress(int stage)
        {
            // True only for the first uncleared stage: with progress "31", stage 2 is new and
            // stage 1 is not.
            return stage == progress.Length;
        }
        
        /// <summary>
        /// 更新進度值並儲存
        /// </summary>
        public virtual void UpdateProgress(int stage, int stars = 1)
        {
            // Existed progress
            if (stage < progress.Length)
            {
                // Won't update e.g. stars earned is 1, but current progress is 3 stars
                int examined = int.Parse(progress.Substring(stage, 1));
                // stars must stay in 0 to 9 for the string to keep exactly one character per
                // stage.
                if (examined < stars)
                {
                    string progressFront = string.Empty;
                    string progressBack = string.Empty;
    
                    if (stage > 0)
                    {
                        progressFront = progress.Substring(0, stage);
                    }
                    if (stage < progress.Length - 1)
                    {
                        progressBack = progress.Substring(stage + 1, progress.Length - stage - 1);
                    }
    
                    // Splices the new digit in place: progress "312", stage 1 and stars 3 give
                    // front "3", back "2" and "332".
                    progress = progressFront + stars + progressBack;
                    
                    Singleton<TeltaNix.GameSave.PlayerDataManager>.instance.SaveProgress(progress);
                }
            }
            // New progress
            else
            {
                // The digit goes at the end whatever stage is, so stages are expected to be
                // cleared in order.
                progress = progress + stars;
                
                if (Singleton<TeltaNix.GameSave.PlayerDataManager>.IsInstanceExists)
                {
                    Singleton<TeltaNix.GameSave.PlayerDataManager>.instance.SaveProgress(progress);
                }

                // Log progress event. For popularity
                if (Singleton<TeltaNix.Bridge.ServicesManager>.IsInstanceExists)
                {
                    // Reported only when a stage is cleared for the first time, with the category
                    // name and stage index as event values.
                    Singleton<TeltaNix.Bridge.ServicesManager>.instance.LogEvent("game_progress", categoryName, stage.ToString());
                }
            }

            // Saves again here, so the string is saved on every call, even when a replay changed
            // no digit.
            if (Singleton<TeltaNix.GameSave.PlayerDataManager>.IsInstanceExists)
            {
                Singleton<TeltaNix.GameSave.PlayerDataManager>.instance.SaveProgress(progress);
            }

            // Invoked action
            if (ProgressUpdated != null)
            {
                // Static, so listeners hear updates from every category, and it fires even when no
                // digit changed.
                ProgressUpdated();
            }
        }
    }
}
