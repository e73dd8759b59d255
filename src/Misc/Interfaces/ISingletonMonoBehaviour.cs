/*
 * Internal interface with one read-only flag, isSingletonObject, for implementing types to expose.
 */
using UnityEngine;

interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
