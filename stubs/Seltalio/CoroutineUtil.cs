// Stands in for Seltalio's CoroutineUtil: runs coroutines for code that is not a MonoBehaviour.
using System.Collections;
using UnityEngine;

namespace Seltalio.Common.Utility
{
    public static class CoroutineUtil
    {
        private static CoroutineRunner runner;

        /// <summary>
        /// Runs the coroutine on a hidden object, made once and again after it is destroyed.
        /// </summary>
        public static void StartCoroutine(IEnumerator routine)
        {
            if (runner == null)
            {
                runner = new GameObject("CoroutineUtil").AddComponent<CoroutineRunner>();
            }
            runner.StartCoroutine(routine);
        }
    }

    internal class CoroutineRunner : MonoBehaviour
    {
    }
}
