/*
 * When clicked, opens the device's mail client with a prefilled support message. The body starts
 * with blank lines for the user's text, followed by device, graphics, memory and gyroscope
 * details.
 */
using UnityEngine;
using System;

public class EmailOnClick : MonoBehaviour {
    void OnClick() {
        string email = string.Empty;
        email = "\n\n\n\n\n" +
                SystemInfo.deviceName + "\n" +
                "Type: " + SystemInfo.deviceType + "\n" +
                "Model: " + SystemInfo.deviceModel + "\n" +
                "UDID: " + SystemInfo.deviceUniqueIdentifier + "\n" +
                "gName: " + SystemInfo.graphicsDeviceName + "\n" +
                "gVendor: " + SystemInfo.graphicsDeviceVendor + "\n" +
                "gVID: " + SystemInfo.graphicsDeviceVendorID + "\n" +
                "Graphics Memory: " + SystemInfo.graphicsMemorySize + "\n" +
                "System Memory: " + SystemInfo.systemMemorySize + "\n" +
                "Maximum Texture: " + SystemInfo.maxTextureSize + "\n" +
                "Supports Gyroscope: " + SystemInfo.supportsGyroscope;

        Application.OpenURL("mailto:support@vendor.example?subject=Contact%20from%20SeaLifeBook&body=" + WWW.EscapeURL(email).Replace("+", "%20"));
    }
}
