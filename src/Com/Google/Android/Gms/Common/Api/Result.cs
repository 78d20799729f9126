/*
 * Interface for API results that exposes a single getStatus accessor returning Status.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
    public interface Result {
        Status getStatus();
    }
}
