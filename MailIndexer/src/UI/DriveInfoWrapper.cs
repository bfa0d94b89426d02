/*
 * Pairs a drive with the two strings the dialog lists: for network drives the name and remote
 * provider path, otherwise the volume label and root.
 */
using System.IO;

namespace MailIndexer.UI;

public class DriveInfoWrapper
{
    public DriveInfo DriveInfo { get; set; }
    public string DisplayName { get; set; }
    public string Path { get; set; }

    public DriveInfoWrapper(DriveInfo driveInfo, string providerName)
    {
        if (driveInfo.DriveType == DriveType.Network)
        {
            DisplayName = driveInfo.Name;
            Path = providerName;
        }
        else
        {
            DisplayName = driveInfo.VolumeLabel;
            Path = driveInfo.Name;
        }

        DriveInfo = driveInfo;
    }
}
