/*
 * Fills five CarStateProgressBar instances with the visible car's specs from UpgradeService, each
 * paired with the gain an upgrade would bring, measured against the min and max ranges in
 * GlobalParams. Set stores the upgrade, the specs after it and whether the upgrade is at its
 * maximum, then redraws every bar. Gains are newSpecs minus the current specs, and all of them are
 * zero when isMax is true.
 */
using DB.Globals;
using DB.Meta;
using DynamicModels;
using DynamicModels.Details;
using UnityEngine;

public class UpgradeInfoPanel : MonoBehaviour
{
    public CarStateProgressBar ratingBar;
    public CarStateProgressBar speedBar;
    public CarStateProgressBar accelerationBar;
    public CarStateProgressBar powerBar;
    public CarStateProgressBar handlingBar;

    private CarSelection m_carSelection;
    private UpgradeMetaGrom m_upgrade;
    private CarSpecs m_currSpecs;
    private CarSpecs m_newSpecs;
    private bool m_isMax;

    public void Set(UpgradeMetaGrom upgrade, CarSpecs newSpecs, bool isMax)
    {
        m_upgrade = upgrade;
        m_newSpecs = newSpecs;
        m_isMax = isMax;

        UpdateInfo();
    }

    private void UpdateInfo()
    {
        // CarSelection is looked up once and cached for later refreshes.
        m_carSelection = m_carSelection ?? DynamicModelManager.Get<CarSelection>();

        GlobalParams.CarParams carParams = GlobalParams.instance.car;

        PlayerCar car = m_carSelection.visibleCar;
        // With no visible car no bar is touched.
        if (car == null) return;

        m_currSpecs = UpgradeService.instance.GetCarSpecs(car);

        if (m_upgrade != null)
        {
            if (m_carSelection.hasCurrentCar)
            {
                // The rating bar is set only when an upgrade is given and a current car exists; it
                // reads the current car's id, while the other bars use the visible car.
                int carRating = UpgradeService.instance.GetOveralCarRating(m_carSelection.currentCarId.Value);
                float itemRating = m_isMax ? 0 : m_upgrade.rating;
                int maxRating = carParams.maxRating;

                ratingBar.Set(0, maxRating, carRating, itemRating);
            }
        }

        float currTopSpeed = m_currSpecs.topSpeed;
        float maxTopSpeed = carParams.maxTopSpeed;
        float minTopSpeed = carParams.minTopSpeed;
        float addTopSpeed = m_isMax ? 0 : m_newSpecs.topSpeed - m_currSpecs.topSpeed;

        bool isUnitMph = UserSettings.isSpeedMph;
        // Speeds are converted to mph when the setting asks for it and then rounded, so formatType
        // is cleared and whole numbers are shown.
        float actualSpeed = Mathf.Round(currTopSpeed.ConvertToMphIfNeeded(isUnitMph));
        float actualMin = Mathf.Round(minTopSpeed.ConvertToMphIfNeeded(isUnitMph));
        float actualMax = Mathf.Round(maxTopSpeed.ConvertToMphIfNeeded(isUnitMph));
        float actualAdd = Mathf.Round(addTopSpeed.ConvertToMphIfNeeded(isUnitMph));

        speedBar.unitsTag = isUnitMph ? "#ui_setSpeedUnitMPH" : "#ui_setSpeedUnitKMH";
        speedBar.formatType = string.Empty;
        speedBar.Set(actualMin, actualMax, actualSpeed, actualAdd);

        float currHorsePower = Mathf.Round(m_currSpecs.horsePower);
        float minHorsePower = Mathf.Round(carParams.minHorsePower);
        float maxHorsePower = Mathf.Round(carParams.maxHorsePower);
        float addHorsePower = m_isMax ? 0 : Mathf.Round(m_newSpecs.horsePower - m_currSpecs.horsePower);

        powerBar.formatType = string.Empty;
        powerBar.Set(minHorsePower, maxHorsePower, currHorsePower, addHorsePower);

        float currZeroTo100Kmh = m_currSpecs.accel100;
        float maxZeroTo100Kmh = carParams.maxZeroToHundred;
        float minZeroTo100Kmh = carParams.minZeroToHundred;
        float addZeroTo100Kmh = m_isMax ? 0 : m_newSpecs.accel100 - m_currSpecs.accel100;

        accelerationBar.formatType = ".##";
        // The maximum 0-100 time is passed as the bar's minimum and the minimum time as its
        // maximum, so this bar's range runs in reverse.
        accelerationBar.Set(maxZeroTo100Kmh, minZeroTo100Kmh, currZeroTo100Kmh, addZeroTo100Kmh);

        float currSideAccel = m_currSpecs.sideAccel;
        float maxSideAccel = carParams.maxSideAccel;

        float addSideAccel = m_isMax ? 0 : m_newSpecs.sideAccel - m_currSpecs.sideAccel;

        handlingBar.formatType = ".##";
        handlingBar.Set(carParams.minSideAccel, maxSideAccel, currSideAccel, addSideAccel);
    }
}
