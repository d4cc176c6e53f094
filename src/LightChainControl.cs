using UnityEngine;
public class LightChainControl : MonoBehaviour {}
