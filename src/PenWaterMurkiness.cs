/*
 * Follows the active pen and sets the light color and both particle emission rates from the GUI's
 * cleanliness slider, so the water looks murkier as cleanliness falls.
 */
using UnityEngine;

public class PenWaterMurkiness : MonoBehaviour
{
    public PenModeGUI gui;

    public GameObject toggle;

    public Light directionalLight;
    public Color directionalLightClean;
    public Color directionalLightDirty;

    public ParticleSystem cloudyWaterParticles;

    public float cloudyWaterParticleClean;
    public float cloudyWaterParticleDirty;

    public ParticleSystem murkyWaterParticles;
    public float murkyWaterParticleClean;
    public float murkyWaterParticleDirty;
    

    void Update()
    {

        if(PenController.activePen != null)
        {
            transform.position = PenController.activePen.transform.position;
        }

        toggle.SetActive((PenController.activePen != null));

        float cleanliness = gui.stats_Clean.value;

        // Cleanliness 0 gives the dirty values, 1 gives the clean ones and 0.5 lands halfway
        // between; Lerp clamps values outside that range.
        directionalLight.color = Color.Lerp(directionalLightDirty, directionalLightClean, cleanliness);

        cloudyWaterParticles.emissionRate = Mathf.Lerp(cloudyWaterParticleDirty, cloudyWaterParticleClean, cleanliness);

        murkyWaterParticles.emissionRate = Mathf.Lerp(murkyWaterParticleDirty, murkyWaterParticleClean, cleanliness);

    }
}
