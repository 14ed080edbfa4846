/*
 * Gathers identity and size details for the Linux filesystem mounted at one mount point. Each
 * constructor sets the mount point, then reads /etc/fstab and afterwards /etc/mtab, so values
 * found in mtab replace those from fstab. The mtab pass also finds the device path and resolves a
 * UUID by running readlink on each /dev/disk/by-uuid entry. It then reads the disk model from
 * sysfs and takes the size from DriveInfo. Without a UUID, the identifier falls back to model,
 * size and filesystem type joined together.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using EVMEVIK.Classes.Process;

/// <summary>
/// Drive Linux
/// </summary>
/// <remarks>
/// Description: To provides property and other basic  of disk information
/// </remarks>
internal class LinuxDrive
{
    private string devicePath;

    private string fileSystemType;

    /// <summary>
    /// Holds the UUID when one was found, otherwise the model, size and filesystem type
    /// concatenated.
    /// </summary>
    private string identifier;

    private string model;

    private string mountPoint;

    private long totalSize;
	
	private string uuid;

    #region constructor

    /// <summary>
    /// default constructor
    /// </summary>
    internal LinuxDrive()
        {
            this.devicePath = "";

            this.fileSystemType = "";	

            this.identifier = "";

            this.model = "";

            // The default constructor targets the root filesystem.
            this.mountPoint = "/";
			
			this.uuid = "";
			
			// The fstab pass must run first, because the mtab pass overwrites the filesystem type
			// and UUID it finds.
			this.LoadFromFstab();
			
			this.LoadFromMtab();
        }

    internal LinuxDrive(string A_0)
        {
            this.devicePath = "";

            this.fileSystemType = "";	

            this.identifier = "";

            this.model = "";

            this.mountPoint = A_0;
			
			this.uuid = "";

            this.LoadFromFstab();
			
			this.LoadFromMtab();
        }

    #endregion constructor

    #region private method

    /// <summary>
    /// initialize private members.
    /// </summary>
    private void LoadFromFstab()
        {
            // ReadAllLines throws if the file cannot be read, and the exception leaves the
            // constructor.
            string[] lines = File.ReadAllLines("/etc/fstab");

            for (int index = 0; index < lines.Length; index++)
            {
                string line = lines[index];

                if (line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                // The fields are device, mount point and filesystem type, and runs of spaces or
                // tabs count as one separator.
                string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                if (fields.Length < 3)
                {
                    continue;
                }

                if (fields[1] != this.mountPoint)
                {
                    continue;
                }

                // For a row like "UUID=abcd / ext4 defaults 0 1", Substring(5) drops the
                // five-character prefix and leaves "abcd".
                if (line.StartsWith("UUID=", StringComparison.OrdinalIgnoreCase))
                {
					this.uuid = fields[0].Substring(5);
					
                    this.identifier = this.uuid;
                }

                this.fileSystemType = fields[2];
				
                // Only the first row matching the mount point is used.
                return;
            }
        }

    private void LoadFromMtab()
    {
        string[] lines = File.ReadAllLines("/etc/mtab");

        for (int index = 0; index < lines.Length; index++)
        {
            string line = lines[index];

            if (line.StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }

            string[] fields = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            if (fields.Length < 3)
            {
                continue;
            }

            if (fields[1] == this.mountPoint)
            {
                // The device is a path such as "/dev/sda1", from which DeviceName derives "sda1".
                this.devicePath = fields[0];

                this.fileSystemType = fields[2];

                break;
            }
        }

        if (!string.IsNullOrEmpty(this.DeviceName) && Directory.Exists(this.UuidDirectory))
        {
            string[] links = Directory.GetFiles(this.UuidDirectory);

            for (int index = 0; index < links.Length; index++)
            {
                string link = links[index];

                ProcessStart command = new ProcessStart();

                command.Arguments = link;

                command.FileName = "readlink";

                command.EnvPath = ProcessStart.SetListEnvPath(Programs.Linux);

                command.ExecuteWithTimeout();

                // An empty DeviceName would match any output, so this lookup is skipped when
                // mtab had no row.
                if (command.StandardOutputRead.Trim().EndsWith(this.DeviceName, StringComparison.Ordinal))
                {
                    // readlink prints a relative target such as "../../sda1", which ends with
                    // "sda1", and the link's own file name is the UUID.
                    this.uuid = Path.GetFileName(link);

                    this.identifier = this.uuid;

                    break;
                }
            }
        }

        // The path uses BlockDeviceName, so for sda1 this reads /sys/block/sda/device/model, and
        // the text is stored without trimming.
        if (File.Exists(this.ModelFilePath))
        {
            this.model = File.ReadAllText(this.ModelFilePath);
        }

        DriveInfo drive = new DriveInfo(this.mountPoint);

        this.totalSize = drive.TotalSize;

        if (string.IsNullOrEmpty(this.identifier))
        {
            // XmlConvert writes the size with invariant digits, so model "Disk", size 500107862016
            // and type "ext4" give "Disk500107862016ext4".
            this.identifier = this.model + XmlConvert.ToString(this.totalSize) + this.fileSystemType;
        }
    }
    #endregion private method

    #region       get;set;
    internal string Uuid
    {
        get { return this.uuid; }
    }

    internal string Model
    {
        get { return this.model; }
    }
    internal string ModelFilePath
    {
        get { return "/sys/block/" + this.BlockDeviceName + "/device/model"; }
    }

    internal string MountPoint
    {
        get { return this.mountPoint; }
    }

    internal string Name
    {
        // "/" maps to "root", and "/mnt/my data" maps to "root-mnt-my_data".
        get { if (string.IsNullOrEmpty(this.mountPoint)) return ""; if (this.mountPoint == "/") return "root"; return "root" + this.mountPoint.Replace("/","-").Replace(" ", "_"); }
    }

    internal string DeviceName
    {
        get { return this.DevicePath.Replace("/dev/",""); }
    }

    /// <summary>
    /// The size is stored as a long but returned as a double.
    /// </summary>
    internal double TotalSize
    {
        get { return this.totalSize; }
    }

    internal string UuidDirectory
    {
        get { return "/dev/disk/by-uuid"; }
    }

    internal string BlockDeviceName
    {
        // Keeps the characters before the first digit, so "sda1" gives "sda". A name starting with
        // a digit gives an empty string.
        get { if (string.IsNullOrEmpty(this.DeviceName)) return ""; var name = new StringBuilder(); var characters = this.DeviceName.ToCharArray(); for (int index = 0; index < characters.Length; index++) { var character = characters[index]; if (char.IsDigit(character)) { break; }name.Append(character); } return name.ToString(); }
    }

    internal string FileSystemType
    {
        get { return this.fileSystemType; }
    }

    internal string Identifier
    {
        get { return this.identifier; }
    }
	
	internal string DevicePath
    {
        get { return this.devicePath; }
    }
    #endregion
}
