using UnityEngine;using System.Collections;public class BookEffectcs:MonoBehaviour {}
