/*
 * Interface of read-only accessors for one player's statistics: session length, count and
 * percentile, churn probability, days since last play, purchases, and spend percentile and
 * probability.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Games.Stats {
    public interface PlayerStats {
        float getAverageSessionLength();
        float getChurnProbability();
        int getDaysSinceLastPlayed();
        int getNumberOfPurchases();
        int getNumberOfSessions();
        float getSessionPercentile();
        float getSpendPercentile();
        float getSpendProbability();
    }
}
