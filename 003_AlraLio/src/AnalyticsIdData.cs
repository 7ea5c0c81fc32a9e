using System;

namespace AlraLio
{
    /// <summary>
    ///     Класс идентификации элементов UI
    /// </summary>
    public class AnalyticsIdData
    {
        #region Public properties

        /// <summary>
        ///     Хеш-код
        /// </summary>
        public int? HashCode { get; set; }

        /// <summary>
        ///     Путь к VisualTree
        /// </summary>
        public string VisualTreeString { get; set; }

        /// <summary>
        ///     Путь к LogicalTree
        /// </summary>
        public string SenderString { get; set; }

        /// <summary>
        ///     Имеет ли элемент имя
        /// </summary>
        public bool HasName { get; set; }

        #endregion
    }
}
