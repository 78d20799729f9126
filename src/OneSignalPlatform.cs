/*
 * Platform abstraction for OneSignal push-notification calls: log levels, registration, tag
 * management, subscription, posting notifications, hashed email sync and location prompts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public interface OneSignalPlatform
{
    void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
    void RegisterForPushNotifications();
    void SendTag(string tagName, string tagValue);
    void SendTags(IDictionary<string, string> tags);
    /// <summary>
    /// GetTags and IdsAvailable return void, so their results cannot come back from the call
    /// itself.
    /// </summary>
    void GetTags();
    void DeleteTag(string key);
    void DeleteTags(IList<string> keys);
    void IdsAvailable();
    void SetSubscription(bool enable);
    void PostNotification(Dictionary<string, object> data);
    void SyncHashedEmail(string email);
    void PromptLocation();
}
