// Stand-in for Aspose.Email's PersonalStorage, FolderInfo and MessageInfo: opens PST/OST files and
// walks their folders and messages through Debian's libpff (see Libpff.cs).
using System;
using System.Collections.Generic;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public class PersonalStorage : IDisposable
    {
        private IntPtr file;
        private Dictionary<uint, FolderInfo> folders;
        private readonly Dictionary<uint, IntPtr> openFolders = new Dictionary<uint, IntPtr>();

        private PersonalStorage()
        {
        }

        public FolderInfo RootFolder { get; private set; }

        public static PersonalStorage FromFile(string path)
        {
            var storage = new PersonalStorage();
            IntPtr error = IntPtr.Zero;
            Libpff.libpff_file_initialize(ref storage.file, IntPtr.Zero);
            if (Libpff.libpff_file_open(storage.file, Encoding.UTF8.GetBytes(path + "\0"), 1, ref error) != 1)
            {
                string message = Libpff.ErrorText(error);
                Libpff.libpff_file_free(ref storage.file, IntPtr.Zero);
                throw new InvalidOperationException("Unable to open " + path + ": " + message);
            }
            IntPtr root = IntPtr.Zero;
            if (Libpff.libpff_file_get_root_folder(storage.file, ref root, IntPtr.Zero) != 1)
            {
                storage.Dispose();
                throw new InvalidOperationException("No root folder in " + path);
            }
            storage.RootFolder = new FolderInfo(storage, root, null);
            Libpff.Free(root);
            return storage;
        }

        public FolderInfo GetFolderById(byte[] entryId)
        {
            // The folder tree is walked once per storage so that each folder knows its full path.
            if (folders == null)
            {
                folders = new Dictionary<uint, FolderInfo>();
                AddFolders(RootFolder);
            }
            return folders[BitConverter.ToUInt32(entryId, 0)];
        }

        private void AddFolders(FolderInfo folder)
        {
            folders[folder.Id] = folder;
            foreach (FolderInfo sub in folder.GetSubFolders())
            {
                AddFolders(sub);
            }
        }

        public MapiMessage ExtractMessage(MessageInfo messageInfo)
        {
            IntPtr item = IntPtr.Zero;
            if (Libpff.libpff_folder_get_sub_message(OpenFolder(messageInfo.FolderId), messageInfo.Index, ref item, IntPtr.Zero) != 1)
            {
                throw new InvalidOperationException("Unable to read message " + messageInfo.Index);
            }
            try
            {
                return new MapiMessage(item);
            }
            finally
            {
                Libpff.Free(item);
            }
        }

        // Folder items stay open (and cached) until Dispose.
        internal IntPtr OpenFolder(uint id)
        {
            IntPtr item = IntPtr.Zero;
            if (!openFolders.TryGetValue(id, out item))
            {
                if (Libpff.libpff_file_get_item_by_identifier(file, id, ref item, IntPtr.Zero) != 1)
                {
                    throw new ArgumentException("No folder with id " + id);
                }
                openFolders[id] = item;
            }
            return item;
        }

        public void Dispose()
        {
            foreach (IntPtr item in openFolders.Values)
            {
                Libpff.Free(item);
            }
            openFolders.Clear();
            if (file != IntPtr.Zero)
            {
                Libpff.libpff_file_close(file, IntPtr.Zero);
                Libpff.libpff_file_free(ref file, IntPtr.Zero);
            }
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string fullPath;

        internal FolderInfo(PersonalStorage storage, IntPtr item, string parentPath)
        {
            this.storage = storage;
            uint id;
            Libpff.libpff_item_get_identifier(item, out id, IntPtr.Zero);
            Id = id;
            PropertyBag bag = PropertyBag.FromItem(item, 0);
            DisplayName = bag.String(0x3001) ?? "";
            ContainerClass = bag.String(0x3613) ?? "";
            int count;
            ContentCount = Libpff.libpff_folder_get_number_of_sub_messages(item, out count, IntPtr.Zero) == 1 ? count : 0;
            fullPath = parentPath == null ? "" : parentPath == "" ? DisplayName : parentPath + "\\" + DisplayName;
        }

        internal uint Id { get; private set; }

        public string DisplayName { get; private set; }

        public string ContainerClass { get; private set; }

        public int ContentCount { get; private set; }

        /// <summary>
        /// This is just the 4-byte libpff identifier, not a MAPI entry ID as in Aspose, so it is
        /// only good for passing back to this stub's GetFolderById.
        /// </summary>
        public byte[] EntryId
        {
            get { return BitConverter.GetBytes(Id); }
        }

        public string RetrieveFullPath()
        {
            return fullPath;
        }

        public FolderInfoCollection GetSubFolders()
        {
            var list = new FolderInfoCollection();
            IntPtr folder = storage.OpenFolder(Id);
            int count;
            Libpff.libpff_folder_get_number_of_sub_folders(folder, out count, IntPtr.Zero);
            for (int i = 0; i < count; i++)
            {
                IntPtr sub = IntPtr.Zero;
                if (Libpff.libpff_folder_get_sub_folder(folder, i, ref sub, IntPtr.Zero) == 1)
                {
                    list.Add(new FolderInfo(storage, sub, fullPath));
                    Libpff.Free(sub);
                }
            }
            return list;
        }

        public MessageInfoCollection GetContents()
        {
            var list = new MessageInfoCollection();
            int count;
            Libpff.libpff_folder_get_number_of_sub_messages(storage.OpenFolder(Id), out count, IntPtr.Zero);
            for (int i = 0; i < count; i++)
            {
                list.Add(new MessageInfo(Id, i));
            }
            return list;
        }
    }

    public class FolderInfoCollection : List<FolderInfo>
    {
    }

    /// <summary>
    /// Holds only a folder identifier and a position within that folder, unlike Aspose's
    /// MessageInfo, which also exposes the message's entry ID, subject and other summary fields.
    /// </summary>
    public class MessageInfo
    {
        internal MessageInfo(uint folderId, int index)
        {
            FolderId = folderId;
            Index = index;
        }

        internal uint FolderId { get; private set; }

        internal int Index { get; private set; }
    }

    public class MessageInfoCollection : List<MessageInfo>
    {
    }
}
