/*
 * Queues deferred initialization calls as (command, IDeferrable) pairs and runs them from Update
 * instead of at once. EnqueueDeferrable adds an entry and raises m_processing. Update then runs
 * one entry per frame until the queue is empty. Flush, also called from Start, makes the next
 * processing Update drain the whole queue in that one frame. While the component is enabled it
 * listens to GameEventManager broadcasts, and level loading, success or failure events drop all
 * pending entries without running them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 遅延初期化クラスを管理するクラス
/// 指定の間隔で毎回1つないし複数オブジェクトの初期化を行う
/// </summary>
public class DeferredInitializationManager : SingletonMonoBehaviour<DeferredInitializationManager>
{
    /// <summary>
    /// 処理中フラグ
    /// </summary>
    private bool m_processing = false;
    /// <summary>
    /// 次に処理する時間
    /// </summary>
    private float m_nextUpdateTimer = 0f;
    /// <summary>
    /// 一度に更新するオブジェクト数
    /// </summary>
    [SerializeField]
    private int m_batchCount = 2;
    /// <summary>
    /// 一度に初期化するオブジェクトの間隔
    /// </summary>
    [SerializeField]
    private float m_batchInterval = 0.2f;
    /// <summary>
    /// 残った処理をすべてやるフラグ
    /// </summary>
    private bool m_flush = true;
    /// <summary>
    /// 無効化フラグ
    /// </summary>
    public bool Disabled { get; set; }
    /// <summary>
    /// 遅延初期化キュー
    /// </summary>
    private Queue<KeyValuePair<int, IDeferrable>> m_cmdqueue = new Queue<KeyValuePair<int, IDeferrable>>();

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 起動時
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    private void Start()
    {
        // m_flush already starts true, so this only raises m_processing. The first Update then
        // runs everything enqueued before it, or just clears the flags if nothing is queued.
        Flush(); // 最初は処理を行っておく
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// シングルトンとして存在しないフラグ
    /// </summary>
    /// <returns></returns>
    ///----------------------------------------------------------------------------------------------------
    protected override bool IsPersistent()
    {
        return false;
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 破棄処理
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        // After the base singleton cleanup, the host GameObject is destroyed along with this
        // component.
        base.OnDestroy();

        Destroy(gameObject);
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 有効時
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    private void OnEnable()
    {
        if (GameEventManager.Instance != null)
        {
            // Removing before adding keeps one subscription when the component is enabled again,
            // so HandleEvents is not called twice per event. If GameEventManager has no instance
            // at this moment, no subscription is made and the level events are never received.
            GameEventManager.Instance.BroadcastGameEvent -= HandleEvents;
            GameEventManager.Instance.BroadcastGameEvent += HandleEvents;
        }
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 無効時
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    private void OnDisable()
    {
        if (GameEventManager.Instance != null)
        {
            GameEventManager.Instance.BroadcastGameEvent -= HandleEvents;
        }
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// アップデート処理
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    void Update()
    {
        // The flag is false while idle, so an empty queue costs nothing per frame.
        if (m_processing)
        {
            if (m_flush)
            {
                // Flush mode runs every queued entry in this one frame. Entries whose object is
                // null are still dequeued but skipped, and each entry's stored command is passed
                // through.
                while (m_cmdqueue.Count > 0)
                {
                    KeyValuePair<int, IDeferrable> kv = m_cmdqueue.Dequeue();
                    if (kv.Value != null)
                        kv.Value.OnDeferredInitialize(kv.Key);
                }

                // Flush mode is one-shot: both flags are cleared and the frame returns, so later
                // entries go back to one per frame.
                m_flush = false;
                m_processing = false;
                return;
            }

            // Normal mode: at most one entry runs per frame. For example, three entries enqueued
            // in one frame finish over the next three frames.
            if (m_cmdqueue.Count > 0)
            {
                KeyValuePair<int, IDeferrable> kv = m_cmdqueue.Dequeue();
                if (kv.Value != null)
                    kv.Value.OnDeferredInitialize(kv.Key);
            }

            // Once the last entry has run, processing stops until the next enqueue or Flush.
            if (m_cmdqueue.Count == 0)
                m_processing = false;
        }
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 遅延処理の登録
    /// </summary>
    /// <param name="obj"></param>
    ///----------------------------------------------------------------------------------------------------
    public void EnqueueDeferrable(IDeferrable obj)
    {
        // Command 0 is passed when the caller gives none.
        EnqueueDeferrable(obj, 0);
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 遅延処理の登録（コマンド指定）
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="cmd"></param>
    ///----------------------------------------------------------------------------------------------------
    public void EnqueueDeferrable(IDeferrable obj, int cmd)
    {
        m_cmdqueue.Enqueue(new KeyValuePair<int, IDeferrable>(cmd, obj));
        // Each enqueue restarts processing, so entries added while idle are picked up on the next
        // Update.
        m_processing = true;
        m_nextUpdateTimer = m_batchInterval;
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// 残った処理をすべて行う
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    public void Flush()
    {
        m_processing = true;
        m_flush = true;
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// キューのクリア
    /// </summary>
    ///----------------------------------------------------------------------------------------------------
    public void ClearQueue()
    {
        // m_flush is left as it is. If a Flush was still pending, the next enqueued entries are
        // drained in a single frame.
        m_processing = false;
        m_cmdqueue.Clear();
    }

    ///----------------------------------------------------------------------------------------------------
    /// <summary>
    /// グローバルゲームイベントの処理
    /// </summary>
    /// <param name="gameEvent"></param>
    ///----------------------------------------------------------------------------------------------------
    private void HandleEvents(GameEvent gameEvent)
    {
        switch (gameEvent.EventType)
        {
            // On these level transitions, pending entries are discarded and their
            // OnDeferredInitialize is never called.
            case GameEventType.LevelLoadingBegin:
            case GameEventType.LevelSucceeded:
            case GameEventType.LevelFailed:
                ClearQueue();
                break;
            default:
                break;
        }
    }
}
