/*
 * Gives WPF elements identity data by walking their trees. A visual pass builds dotted
 * VisualTreeString paths and hash codes, and a later logical pass fills SenderString only on
 * elements the visual pass already tagged. A pass starts either from a window at startup or from
 * any element; from an element, the code climbs to the nearest tagged ancestor, or to the tree
 * root, and walks down from there. The data objects live in the AlraLioControlId attached
 * property, and the logical pass changes them in place, so an element must be reached visually
 * before it can get a SenderString.
 */
using System.Windows;
using System.Windows.Media;
using AlraLioCore.Helpers;

namespace AlraLio
{
    /// <summary>
    /// Класс для обходов дерева из любой точки
    /// </summary>
    internal class ControlsIdInitializer: IControlsIdInitializer
    {
        #region Private methods

        /// <summary>
        /// Обход вглубь VisualTree 
        /// </summary>
        /// <param name="root"></param>
        /// <param name="rootData"></param>
        private void _EnumVisual(DependencyObject root, AnalyticsIdData rootData)
        {
            var childs = VisualTreeHelper.GetChildrenCount(root);
            if (childs == 0)
            {
                return;
            }
            // Children are visited in visual index order, and i counts every child, including
            // skipped non-UIElement ones, so the index is the position in the visual collection.
            for (var i = 0; i < childs; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                var element = child as UIElement;
                // A non-UIElement child is skipped together with everything beneath it, since
                // recursion only continues from elements.
                if (element == null)
                {
                    continue;
                }
                var id = AnalyticsControlId.GetAlraLioControlId(element);
                // An element that already has data keeps it, and its subtree is not walked again,
                // so a later walk from a tagged ancestor only tags the untagged children it
                // reaches.
                if (id != null)
                {
                    continue;
                }
                // The child path is the parent path, a dot and one segment: the Name if set, else
                // the type name plus the child index. For example, parent "MainWindow" with an
                // unnamed Grid at index 0 gives "MainWindow.Grid0", and a Button named "Ok" gives
                // "MainWindow.Ok" with HasName true.
                id = new AnalyticsIdData
                {
                    VisualTreeString = rootData.VisualTreeString + ".",
                    HasName = false
                };
                var creflell = element as FrameworkElement;
                if (creflell != null)
                {
                    if (!string.IsNullOrEmpty(creflell.Name))
                    {
                        id.VisualTreeString += creflell.Name;
                        id.HasName = true;
                    }
                    else
                    {
                        id.VisualTreeString += element.GetType().Name + i;
                    }
                }
                else
                {
                    id.VisualTreeString += element.GetType().Name + i;
                }
                id.HashCode = HashHelper.GetHashCode32(id.VisualTreeString);
                AnalyticsControlId.SetAlraLioControlId(element, id);
                // The child's own data is passed down, so grandchildren extend its path, e.g.
                // "MainWindow.Grid0.Border1".
                _EnumVisual(element, id);
            }
        }

        /// <summary>
        /// Добавление хэш-кода и полного пути к VisualTree
        /// </summary>
        /// <param name="child"></param>
        private void _AppendControlsIdsFromVisualTree(DependencyObject child)
        {
            var parent = child; //Визуальный потомок

            DependencyObject localParent; //Визуальный предок
            //Подъем вверх по визуальному дереву
            do
            {
                localParent = VisualTreeHelper.GetParent(parent);
                var element = localParent as UIElement;
                if (element != null)
                {
                    var elementData = AnalyticsControlId.GetAlraLioControlId(element);
                    if (elementData != null)
                    {
                        // Walking from the first tagged ancestor tags the untagged elements below
                        // it, including the start element unless a non-UIElement lies on the path
                        // between them.
                        _EnumVisual(element, elementData);
                        break;
                    }
                }
                // No tagged ancestor was found, so parent is the topmost element. It becomes a
                // root whose path is just its Name or type name, with no dot or index, and the
                // whole tree under it is walked.
                if (localParent == null)
                {
                    string path;
                    var hasName = false;
                    var childcref = parent as FrameworkElement;
                    if (childcref != null && !string.IsNullOrEmpty(childcref.Name))
                    {
                        path = childcref.Name;
                        hasName = true;
                    }
                    else
                    {
                        path = parent.GetType().Name;
                    }
                    var data = new AnalyticsIdData
                    {
                        VisualTreeString = path,
                        HashCode = HashHelper.GetHashCode32(path),
                        HasName = hasName
                    };
                    AnalyticsControlId.SetAlraLioControlId(parent, data);
                    _EnumVisual(parent, data);
                }
                parent = localParent;
            }
            while (localParent != null);
        }

        /// <summary>
        /// Обход вглубь LogicalTree
        /// </summary>
        /// <param name="root"></param>
        /// <param name="rootData"></param>
        private void _EnumLogical(DependencyObject root, AnalyticsIdData rootData)
        {
            // GetChildren yields plain objects, which can include content such as strings; only
            // UIElements are used, and skipping one also skips its logical subtree.
            var childs = LogicalTreeHelper.GetChildren(root);
            foreach (var child in childs)
            {
                var element = child as UIElement;
                if (element == null)
                {
                    continue;
                }
                var id = AnalyticsControlId.GetAlraLioControlId(element);

                //Если элемент не размечен информацией при обходе VisualTree, то пропускаем его
                if (id == null)
                {
                    continue;
                }
                // With a non-empty parent SenderString, the child's value is replaced by that
                // prefix plus a dot. With an empty one, the child's current SenderString, null at
                // first, stays as the prefix.
                if (!string.IsNullOrEmpty(rootData.SenderString))
                {
                    id.SenderString = rootData.SenderString + ".";
                }

                var elFecref = element as FrameworkElement;
                if (elFecref != null && !string.IsNullOrEmpty(elFecref.Name))
                {
                    id.SenderString += elFecref.Name;
                }
                else
                {
                    // Logical segments carry no index, so two unnamed Buttons in the same Grid
                    // both get e.g. "MainWindow.Grid.Button".
                    id.SenderString += element.GetType().Name;
                }
                // id is the instance already attached and was changed in place above, so this
                // stores the same object again.
                AnalyticsControlId.SetAlraLioControlId(element, id);
                _EnumLogical(element, id);
            }
        }

        /// <summary>
        /// Добавление полного пути к LogicalTree
        /// </summary>
        /// <param name="child"></param>
        private void _AppendSenderStringFromLogicalTree(DependencyObject child)
        {
            // Mirrors the visual climb over logical parents, but an ancestor only counts if it has
            // data and a non-empty SenderString.
            var parent = child; //Логический потомок

            DependencyObject localParent; //Логический предок
            //Подъем вверх по логическому дереву
            do
            {
                localParent = LogicalTreeHelper.GetParent(parent);
                var element = localParent as UIElement;
                if (element != null)
                {
                    var elementData = AnalyticsControlId.GetAlraLioControlId(element);
                    if (elementData != null && !string.IsNullOrEmpty(elementData.SenderString))
                    {
                        _EnumLogical(element, elementData);
                        break;
                    }
                }
                if (localParent == null)
                {
                    string path;
                    var childcref = parent as FrameworkElement;
                    if (childcref != null && !string.IsNullOrEmpty(childcref.Name))
                    {
                        path = childcref.Name;
                    }
                    else
                    {
                        path = parent.GetType().Name;
                    }
                    // The logical root gets a SenderString only if the visual pass already gave it
                    // data; otherwise nothing is walked from here.
                    var data = AnalyticsControlId.GetAlraLioControlId(parent);
                    if (data != null)
                    {
                        data.SenderString = path;
                        AnalyticsControlId.SetAlraLioControlId(parent, data);
                        _EnumLogical(parent, data);
                    }
                }
                parent = localParent;
            }
            while (localParent != null);
        }

        #endregion

        #region Public methods

        public void AppendControlsIds(DependencyObject child)
        {
            _AppendControlsIdsFromVisualTree(child);
        }

        /// <summary>
        /// Has effect only on elements that AppendControlsIds or the startup walk have already
        /// tagged.
        /// </summary>
        public void AppendSenderString(DependencyObject child)
        {
            _AppendSenderStringFromLogicalTree(child);
        }

        /// <summary>
        /// Метод устанавливоет начальный хэш-код и обходит все элементы из окна
        /// </summary>
        /// <param name="window"></param>
        public void SetControlsIdsOnStart(Window window)
        {
            // The window's path is its Name, else its type name; it is also the window's
            // SenderString, as for roots of the later walks.
            var path = !string.IsNullOrEmpty(window.Name) ? window.Name : window.GetType().Name;
            // The window's data replaces whatever it had, but children that already have data are
            // still left as they are by the visual walk.
            var windowData = new AnalyticsIdData
            {
                VisualTreeString = path,
                HashCode = HashHelper.GetHashCode32(path),
                HasName = !string.IsNullOrEmpty(window.Name),
                SenderString = path
            };
            AnalyticsControlId.SetAlraLioControlId(window, windowData);
            // The visual walk must run first, because the logical walk skips elements that have no
            // data. The window's SenderString is the prefix of its direct children.
            _EnumVisual(window, windowData);
            _EnumLogical(window, windowData);
        }

        #endregion
    }
}
