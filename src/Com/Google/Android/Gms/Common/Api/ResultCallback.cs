/*
 * Generic callback interface whose onResult receives a value that must implement Result.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
    public interface ResultCallback<R> where R : Result {
        void onResult(R arg_Result_1);
    }
}
