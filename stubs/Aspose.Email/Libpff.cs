// Stand-in for Aspose.Email's PST reading internals: P/Invoke bindings to Debian's libpff (libpff.so.1)
// and a property bag that reads an item's MAPI properties (tags and named properties) through them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace Aspose.Email.Storage.Pst
{
    internal static class Libpff
    {
        private const string Lib = "libpff.so.1";

        [DllImport(Lib)] public static extern int libpff_file_initialize(ref IntPtr file, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_file_open(IntPtr file, byte[] filename, int accessFlags, ref IntPtr error);
        [DllImport(Lib)] public static extern int libpff_file_close(IntPtr file, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_file_free(ref IntPtr file, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_file_get_root_folder(IntPtr file, ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_file_get_item_by_identifier(IntPtr file, uint id, ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_error_sprint(IntPtr error, byte[] text, UIntPtr size);
        [DllImport(Lib)] public static extern void libpff_error_free(ref IntPtr error);

        [DllImport(Lib)] public static extern int libpff_item_free(ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_item_get_identifier(IntPtr item, out uint id, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_item_get_number_of_record_sets(IntPtr item, out int count, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_item_get_record_set_by_index(IntPtr item, int index, ref IntPtr set, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_set_free(ref IntPtr set, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_set_get_number_of_entries(IntPtr set, out int count, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_set_get_entry_by_index(IntPtr set, int index, ref IntPtr entry, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_free(ref IntPtr entry, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_entry_type(IntPtr entry, out uint type, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_value_type(IntPtr entry, out uint type, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_name_to_id_map_entry(IntPtr entry, ref IntPtr mapEntry, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_data_size(IntPtr entry, out UIntPtr size, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_data(IntPtr entry, byte[] data, UIntPtr size, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_data_as_utf8_string_size(IntPtr entry, out UIntPtr size, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_record_entry_get_data_as_utf8_string(IntPtr entry, byte[] text, UIntPtr size, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_name_to_id_map_entry_get_type(IntPtr mapEntry, out byte type, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_name_to_id_map_entry_get_number(IntPtr mapEntry, out uint number, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_name_to_id_map_entry_get_guid(IntPtr mapEntry, byte[] guid, UIntPtr size, IntPtr error);

        [DllImport(Lib)] public static extern int libpff_folder_get_number_of_sub_folders(IntPtr folder, out int count, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_folder_get_sub_folder(IntPtr folder, int index, ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_folder_get_number_of_sub_messages(IntPtr folder, out int count, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_folder_get_sub_message(IntPtr folder, int index, ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_message_get_recipients(IntPtr message, ref IntPtr recipients, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_message_get_number_of_attachments(IntPtr message, out int count, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_message_get_attachment(IntPtr message, int index, ref IntPtr item, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_attachment_get_type(IntPtr attachment, out int type, IntPtr error);
        [DllImport(Lib)] public static extern int libpff_attachment_get_data_size(IntPtr attachment, out ulong size, IntPtr error);
        [DllImport(Lib)] public static extern IntPtr libpff_attachment_data_read_buffer(IntPtr attachment, byte[] buffer, UIntPtr size, IntPtr error);

        public static void Free(IntPtr item)
        {
            if (item != IntPtr.Zero)
            {
                libpff_item_free(ref item, IntPtr.Zero);
            }
        }

        public static string ErrorText(IntPtr error)
        {
            byte[] text = new byte[4096];
            libpff_error_sprint(error, text, (UIntPtr)text.Length);
            libpff_error_free(ref error);
            return Encoding.UTF8.GetString(text).TrimEnd('\0');
        }
    }

    // The MAPI properties of one record set (an item's properties, or one recipient row), read into
    // managed values: strings, byte[], DateTime (UTC), int, long, bool, double.
    internal class PropertyBag
    {
        public static readonly Guid PsetidAddress = new Guid("00062004-0000-0000-C000-000000000046");
        public static readonly Guid PsetidAppointment = new Guid("00062002-0000-0000-C000-000000000046");
        public static readonly Guid PsetidTask = new Guid("00062003-0000-0000-C000-000000000046");
        public static readonly Guid PsetidCommon = new Guid("00062008-0000-0000-C000-000000000046");

        private readonly Dictionary<uint, object> tags = new Dictionary<uint, object>();
        private readonly Dictionary<string, object> named = new Dictionary<string, object>();

        public static PropertyBag FromItem(IntPtr item, int setIndex)
        {
            var bag = new PropertyBag();
            IntPtr set = IntPtr.Zero;
            if (Libpff.libpff_item_get_record_set_by_index(item, setIndex, ref set, IntPtr.Zero) != 1)
            {
                return bag;
            }
            int count;
            Libpff.libpff_record_set_get_number_of_entries(set, out count, IntPtr.Zero);
            for (int i = 0; i < count; i++)
            {
                IntPtr entry = IntPtr.Zero;
                if (Libpff.libpff_record_set_get_entry_by_index(set, i, ref entry, IntPtr.Zero) == 1)
                {
                    bag.Read(entry);
                    Libpff.libpff_record_entry_free(ref entry, IntPtr.Zero);
                }
            }
            Libpff.libpff_record_set_free(ref set, IntPtr.Zero);
            return bag;
        }

        public static List<PropertyBag> AllSets(IntPtr item)
        {
            var list = new List<PropertyBag>();
            int count;
            if (Libpff.libpff_item_get_number_of_record_sets(item, out count, IntPtr.Zero) == 1)
            {
                for (int i = 0; i < count; i++)
                {
                    list.Add(FromItem(item, i));
                }
            }
            return list;
        }

        private void Read(IntPtr entry)
        {
            uint id, type;
            Libpff.libpff_record_entry_get_entry_type(entry, out id, IntPtr.Zero);
            Libpff.libpff_record_entry_get_value_type(entry, out type, IntPtr.Zero);
            object value = Value(entry, type);
            if (value == null)
            {
                return;
            }
            IntPtr map = IntPtr.Zero;
            if (id >= 0x8000 && Libpff.libpff_record_entry_get_name_to_id_map_entry(entry, ref map, IntPtr.Zero) == 1)
            {
                byte kind;
                uint number;
                byte[] guid = new byte[16];
                Libpff.libpff_name_to_id_map_entry_get_type(map, out kind, IntPtr.Zero);
                if (kind == (byte)'n' && Libpff.libpff_name_to_id_map_entry_get_number(map, out number, IntPtr.Zero) == 1
                    && Libpff.libpff_name_to_id_map_entry_get_guid(map, guid, (UIntPtr)16, IntPtr.Zero) == 1)
                {
                    named[new Guid(guid) + ":" + number] = value;
                }
                return;
            }
            tags[id] = value;
        }

        private static object Value(IntPtr entry, uint type)
        {
            UIntPtr size;
            if (type == 0x001F || type == 0x001E)
            {
                if (Libpff.libpff_record_entry_get_data_as_utf8_string_size(entry, out size, IntPtr.Zero) != 1 || (ulong)size == 0)
                {
                    return "";
                }
                byte[] text = new byte[(int)size];
                Libpff.libpff_record_entry_get_data_as_utf8_string(entry, text, size, IntPtr.Zero);
                return Encoding.UTF8.GetString(text).TrimEnd('\0');
            }
            if (Libpff.libpff_record_entry_get_data_size(entry, out size, IntPtr.Zero) != 1)
            {
                return null;
            }
            byte[] data = new byte[(int)size];
            if (data.Length > 0)
            {
                Libpff.libpff_record_entry_get_data(entry, data, size, IntPtr.Zero);
            }
            switch (type)
            {
                case 0x0002:
                    return data.Length >= 2 ? (int)BitConverter.ToInt16(data, 0) : (object)null;
                case 0x0003:
                    return data.Length >= 4 ? BitConverter.ToInt32(data, 0) : (object)null;
                case 0x0014:
                    return data.Length >= 8 ? BitConverter.ToInt64(data, 0) : (object)null;
                case 0x0005:
                    return data.Length >= 8 ? BitConverter.ToDouble(data, 0) : (object)null;
                case 0x000B:
                    return data.Length >= 1 && data[0] != 0;
                case 0x0040:
                    long ft = data.Length >= 8 ? BitConverter.ToInt64(data, 0) : 0;
                    return ft > 0 && ft < DateTime.MaxValue.ToFileTimeUtc() ? DateTime.FromFileTimeUtc(ft) : (object)null;
                default:
                    return data;
            }
        }

        public object Get(uint id)
        {
            object value;
            return tags.TryGetValue(id, out value) ? value : null;
        }

        public object Get(Guid set, uint lid)
        {
            object value;
            return named.TryGetValue(set + ":" + lid, out value) ? value : null;
        }

        public string String(uint id)
        {
            return Get(id) as string;
        }

        public string String(Guid set, uint lid)
        {
            return Get(set, lid) as string;
        }

        public DateTime? Time(uint id)
        {
            return Get(id) as DateTime?;
        }

        public DateTime? Time(Guid set, uint lid)
        {
            return Get(set, lid) as DateTime?;
        }
    }
}
