/*
 * Plain holder for a wheel's last downforce and last bump time.
 */
using UnityEngine;

namespace EVP {
public class WheelAudioData {

    public float lastDownforce;

    public float lastWheelBumpTime;

}

}
