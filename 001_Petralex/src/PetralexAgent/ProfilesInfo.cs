using System;
using System.IO;
using System.Windows.Forms;
using System.Data;

namespace PetralexAgent
{
    /// <summary>
    /// tProfiles holds the list that is shown. tSort has the same columns and serves as scratch
    /// space for reordering.
    /// </summary>
    class ProfilesInfo
    {
        //Таблица с информацией о профилях.
        public DataTable tProfiles; 
        
        //Отсортированная таблица с информацией о профилях.
        public DataTable tSort; 
        
        //Ссылка на текущий профиль.
        public string CurrentProfileLink = ""; 

        /// <summary>
        /// Конструктор заранее генерирует таблицы, а также проверяет папку, где лежат файлы профилей, если её нет, то создаёт.
        /// </summary>
        public ProfilesInfo()
        {
            tProfiles = new DataTable();
            tProfiles.Columns.Add("id", typeof(int)); //Идентификатор, он же поле в таблице.
            tProfiles.Columns.Add("Name", typeof(string)); //Имя профиля пользователя.
            tProfiles.Columns.Add("Link", typeof(string)); //Ссылка на этот профиль.
            tProfiles.Columns.Add("Icon", typeof(string));

            tSort = new DataTable();
            tSort.Columns.Add("id",typeof(int));
            tSort.Columns.Add("Name",typeof(string));
            tSort.Columns.Add("Link",typeof(string));
            tSort.Columns.Add("Icon",typeof(string));

            // The constructor only makes sure the folder exists. The tables stay empty until
            // GetProfiles runs.
            if (Directory.Exists(ConfigData.profiles_dir))
            {
                string[] files = Directory.GetFiles(ConfigData.profiles_dir,"*.ag");
                
                if (files.Length < 1)
                {
                    return;
                }
            }
            else
            {
                Directory.CreateDirectory(ConfigData.profiles_dir);
            }
        }

        public string GetProfileNameFromFile(string filename)
        {
            AuditoryProfile ap = new AuditoryProfile();
            ap.LoadFromFile(filename);
            return ap.name;
        }

        
        /// <summary>
        /// Создание массива профилей для отображения в Datagrid'e.
        /// </summary>
        public void GetProfiles()
        {
            // The list is rebuilt from disk on every call. Ids are positions 1..n in the folder
            // listing, so an id stays valid only until the folder changes.
            tProfiles.Clear();
            AuditoryProfile ap = new AuditoryProfile();
            try
            {
                string[] files = Directory.GetFiles(ConfigData.profiles_dir, "*.ag");

                int number = 1;
                foreach (string filename in files)
                {
                    ap.LoadFromFile(filename);
                    tProfiles.Rows.Add(number, ap.name, filename,ap.icon);
                    number++;
                }
                // Ids start at 1, so this filter keeps every row. Rows are reordered by file path
                // and keep their listing-order ids.
                DataRow[] tmp_mas = tProfiles.Select("id > 0", "Link ASC");
                tSort.Clear();
                foreach (DataRow tr in tmp_mas)
                {
                    tSort.Rows.Add(tr[0], tr[1], tr[2],tr[3]);
                }
                tProfiles.Clear();
                foreach (DataRow tr1 in tSort.Rows)
                {
                    tProfiles.Rows.Add(tr1[0], tr1[1], tr1[2],tr1[3]);
                }
            }
            catch
            {
                // After a failure, tProfiles may be empty or only partly filled.
                MessageBox.Show("Список профилей не создан!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Добавление нового профиля пользователя.
        /// </summary>
        /// <param name="name">Имя профиля.</param>
        /// <param name="link">Ссылка на файл забиндованного профиля.</param>
        /// <returns>Возвращает идентификатор новой строки таблицы.</returns>
        public int AddProfile(string name, string link)
        {
            int id = -1;
            
            try
            {
                // The table is refreshed first so the next id is computed from what is on disk
                // now.
                GetProfiles();
                DataRow[] tmp_mas = tProfiles.Select("id > 0", "id ASC"); //Делаем сортировку по id.
                string filename = Path.GetFileName(link);
                // File.Copy without overwrite throws when a file with the same name is already in
                // the folder. That case ends in the "already added" message.
                File.Copy(link, ConfigData.profiles_dir + @"\" + filename); //Копируем файл в директорию программы.

                // The new id is the highest id plus 1, so ids 1, 2 and 3 give 4. An empty table
                // gives 1.
                id = tmp_mas.Length > 0 ? Convert.ToInt32(tmp_mas[tmp_mas.Length - 1][0]) + 1 : 1; //id следущего элемента инкрементим.

                //Заполняем таблицу.
                tProfiles.Rows.Add(id, name, link);

                //Обновляем данные таблицы.
                GetProfiles();
                // The link points to the copy in the profiles folder, not to the source file.
                CurrentProfileLink = ConfigData.profiles_dir + @"\" + filename; //Обновляем ссылку.
                // GetProfiles numbers the rows by their place in the folder listing, so the id
                // returned is the one the copy got there.
                foreach (DataRow row in tProfiles.Rows)
                {
                    if (row[2].ToString() == CurrentProfileLink) id = Convert.ToInt32(row[0]);
                }
            }
            catch
            {
                MessageBox.Show("Указанный файл не доступен или он уже был добавлен ранее", "Профиль не добавлен!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Returns -1 when any step fails.
            return id;   
        }

        public void DeleteProfile(int id)
        {
            try
            {
                // If the id is not in the current table, the indexing below throws and the error
                // message is shown.
                DataRow[] tmp_mas = tProfiles.Select("id=" + id.ToString());
                string link = tmp_mas[0][2].ToString(); //Удаляем файл.
                File.Delete(link);
                // File.Delete does not throw for a missing file, so a profile without the
                // companion .ext file still deletes cleanly.
                File.Delete(link + ".ext");
            }
            catch
            {
                MessageBox.Show("Файл с указанным профилем не удалён!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The list is refreshed even when the delete failed.
            GetProfiles();
        }

        /// <summary>
        /// Возвращает ссылку по выбранному в datagrid'е профилю.
        /// </summary>
        /// <param name="ind">Выбранный в datagrid'е элемент.</param>
        /// <returns>Ссылка на файл выбранного в datagrid'е профиля.</returns>
        public string GetLinkByRowIndex(int ind)
        {
            // ind is the row position in path order, not the id.
            return tProfiles.Rows[ind][2].ToString();
        }
        public int GetIdByRowIndex(int ind)
        {
            return Convert.ToInt32(tProfiles.Rows[ind][0]);
        }

        /// <summary>
        /// Returns -1 when no row has this id after the refresh.
        /// </summary>
        public int GetRowIndexById(int id)
        {
            GetProfiles();

            for (int i = 0; i < tProfiles.Rows.Count; i++)
            {
                if (Convert.ToInt32(tProfiles.Rows[i][0]) == id) return i;
            }
            return -1;
        }

        /// <summary>
        /// The first row with a matching name wins when names repeat. Returns -1 when there is no
        /// match.
        /// </summary>
        public int GetIdByName(string name)
        {
            GetProfiles();

            for (int i = 0; i < tProfiles.Rows.Count; i++)
            {
                if (tProfiles.Rows[i][1].ToString() == name) return Convert.ToInt32(tProfiles.Rows[i][0]);
            }
            return -1;        
        }

        /// <summary>
        /// Сортирует профили по имени и возвращает их
        /// </summary>
        public DataRow[] SortByName()
        {
            GetProfiles();
            // Rows with the same name are ordered by id.
            return tProfiles.Select("id > 0", "Name ASC, id ASC");
        }
    }
}
