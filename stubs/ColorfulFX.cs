// Stand-ins for three camera image effects (double vision, RGB split, photo filter): components with
// nothing but `enabled`, since there is no renderer here.
using UnityEngine;

public class CC_DoubleVision : MonoBehaviour { }
public class CC_RGBSplit : MonoBehaviour { }
public class CC_PhotoFilter : MonoBehaviour { }
