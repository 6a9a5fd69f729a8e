/*
 * Resource paths for the game popup prefabs; the const paths are built from a shared folder
 * prefix.
 */
using System;

public class PopupPrefabPaths
{
    /// <summary>
    /// A static field rather than a const, so it can be reassigned at runtime; its path is written
    /// out in full.
    /// </summary>
    public static String CARREER = "GamePopups/CareerPopup";

    private const String BASE_PATH = "GamePopups/";
    public const String HOME = BASE_PATH + "HomePopup";
    public const String BEAUTY_SALON = BASE_PATH + "BeautySalonPopup";
    public const String MALL = BASE_PATH + "MallPopup";
    public const String WORKPLACE = BASE_PATH + "WorkplacePopup";
    public const String GYM = BASE_PATH + "GymPopup";
    public const String COLLEGE = BASE_PATH + "CollegePopup";
}
