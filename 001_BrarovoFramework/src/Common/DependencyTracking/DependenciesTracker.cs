using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework.Common.Collections;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Common.Reflection;

namespace Brarovo.Framework.Common.DependencyTracking 
{
    /// <summary>
    /// Представляет объект, который позволяет объявлять зависимости и вести автоматический обрабочик этих зависимостей.
    /// Иными словами, после объявления зависимостей и регистрации требуемых объектов, DependenciesTracker будет автоматически вычислять и 
    /// присваивать значения всем зависимым свойствам объектов, в случае изменения одного из базовых свойств (свойства, от которого зависимо зависимое) или пути из от базового свойства.
    /// Пример использования представлен в соответствующей сборке.</summary>
    /// <typeparam name="T">Тип отслеживаемых объектов</typeparam>
    public sealed class DependenciesTracker<T> where T : DependencyObject
    {
        /// <summary>
        /// Регистрирует <paramref name="dependencyObject"/> в трекере.
        /// В случае если ранее были объявлены все зависимости независимого автоматического вычисления зависимых свойств, регистрация применяется не сразу.
        /// Регистрация применяется если и только если все зависимости для данного объекта были полностью объявлены.
        /// Если состояние трекера таково, что зависимости не были объявлены для отдельных типов (но будут объявлены в дальнейшем), то 
        /// после полного объявления зависимостей все ранее произведённые регистрации <paramref name="dependencyObject"/> вступят в силу.
        /// </summary>
        /// <param name="dependencyObject">Регистрируемый объект</param>
        /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        /// <exception cref="System.InvalidOperationException">При попытке регистрации уже зарегистрированного объекта.</exception>
        public void Register([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            // Only the root's set is checked. Registration through the tracker always lands on the
            // root, whatever the runtime type of the object.
            if (Node.RegisteredObjects.Contains(dependencyObject))
                throw new System.InvalidOperationException("Object already registered");

            Register<T>(dependencyObject);
        }

        /// <summary>
        /// Удаляет регистрацию <paramref name="dependencyObject"/> в трекере.
        /// </summary>
        /// <param name="dependencyObject">Объект для которого удаляется регистрация</param>
        /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        /// <exception cref="System.InvalidOperationException">При попытке отмены регистрации незарегистрированного объекта.</exception>
        public void UnRegister([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            if (!Node.RegisteredObjects.Contains(dependencyObject))
                throw new System.InvalidOperationException("Object not registered");

            UnRegister<T>(dependencyObject);
        }

        /// <summary>
        /// Возвращает, является ли объект <paramref name="dependencyObject"/> зарегистрированным в трекере.
        /// </summary>
        /// <param name="dependencyObject">Объект, состояние регистрации которого необходимо определить.</param>
        /// <returns>True если объекта зарегистрирован, false в противном случае.</returns>
        /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        public bool IsRegistered([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return Node.RegisteredObjects.Contains(dependencyObject);
        }

        /// <summary>
        /// Возвращает, был ли объект <paramref name="dependencyObject"/> полностью зарегистрирован в трекере.
        /// Полная регистрация происходит в случае полной регистрации для объекта и объявления зависимостей для всей иерархии.
        /// Полная регистрация является необходимым и достаточным условием для обработки зависимостей объекта (иными словами для обработки объекта).
        /// </summary>
        /// <param name="dependencyObject">Объект, состояние полной регистрации которого необходимо определить.</param>
        /// <returns>True если объекта полностью зарегистрирован, false в противном случае.</returns>
        /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        public bool IsCompletelyRegistered([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return completelyRegisteredObjects.Contains(dependencyObject);
        }

        /// <summary>
        /// Возвращает, находится ли объект <paramref name="dependencyObject"/> в состоянии отслеживания ассоциированных с ним зависимостей (находится ли объект под трекингом).
        /// Выполняет обработку зависимостей только для объектов под трекингом.
        /// <para>Объект находится под трекингом если и только если1) он полностью зарегистрирован 2) он не объявлен как временно неотслеживаемый.</para>
        /// </summary>
        /// <param name="dependencyObject">Объект, состояние отслеживания за которым необходимо определить.</param>
        /// <returns>True если объект находится под трекингом, false в противном случае.</returns>
        ///  <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        public bool IsTracking([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            // A paused object that is not fully registered is neither tracking nor paused, as
            // IsPaused also requires full registration.
            return 
                !pausedObjects.Contains(dependencyObject) // не приостановлен
                && completelyRegisteredObjects.Contains(dependencyObject); // и объект уже полностью зарегистрирован
        }

        /// <summary>
        /// Возвращает, является ли объект <paramref name="dependencyObject"/> находящимся в режиме ожидания отслеживания ассоциированных с ним зависимостей (является ли объект временно неотслеживаемым).
        /// <para>Объект находится в режиме ожидания если и только если1) он полностью зарегистрирован 2) он объявлен как временно неотслеживаемый.</para>
        /// </summary>
        /// <param name="dependencyObject">Объект, который необходимо определить.</param>
        /// <returns>True если объект временно неотслеживаемый, false в противном случае.</returns>
        /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
        public bool IsPaused([NotNull] T dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException("dependencyObject");

            return
                pausedObjects.Contains(dependencyObject) // приостановлен
                && completelyRegisteredObjects.Contains(dependencyObject); // и объект уже полностью зарегистрирован
        }

        /// <summary>
        /// Добавляет объявление зависимости зависимого свойства <paramref name="dependentProperty"/> от базового свойства <paramref name="dependentProperty"/>.
        /// Существование зависимости означает, что значение свойства <paramref name="dependentProperty"/> зависит от значения свойства <paramref name="dependentProperty"/>
        /// и что оно должно быть автоматически обновлено в случаи изменения значения базового свойства или одного из свойств по пути <paramref name="path"/> или <paramref name="paths"/> относительно этого объекта.
        /// Использование методов добавления зависимости, препятствует установке значения в зависимое свойство.
        /// <para>Следует заметить, что, зависимое свойство, согласно семантике класса DependencyObject, будет так или иначе обновлено при запросе к его значению.
        /// Однако через установку значения свойства.
        /// Обработка зависимости для объекта не произойдёт, если этот объект неполностью зарегистрирован в трекере.</para>
        /// </summary>
        /// <param name="dependentProperty">Зависимое свойство. Его значение будет обновляться при изменении базового свойства или на пути к нему 
        /// <paramref name="path"/> или <paramref name="paths"/> относительно любого отслеживаемого объекта данного класса.
        /// Тип значений данного свойства должен соответствовать возвращаемому типу функции <paramref name="evaluator"/>.</param>
        /// <param name="evaluator">Функция, которая вычисляет значения зависимого свойства от объекта.
        /// Функция вычисления зависимости будет вызвана в случае изменения значения базового свойства или в 
        /// случае изменения значения больше чем одного объекта на пути <paramref name="path"/> или <paramref name="paths"/> относительно любого отслеживаемого объекта данного класса.
        /// Тип значений данного свойства должен соответствовать возвращаемому типу функции <paramref name="dependentProperty"/>.</param>
        /// <param name="path">Краткий путь от отслеживаемого объекта к изменяемому свойству. 
        /// Должен содержать только ссылки на объекты. (к примеру, Node.Parent)
        /// На значения соответствующих объектов по данному пути будет подписка на событие изменения этого значения.
        /// В случае изменения для объекта по данному пути, все объекты, на которых зависимо их свойство будут автоматически пересчитаны 
        /// (их свойство получит актуальное значение согласно <paramref name="evaluator"/>).</param>
        /// <param name="paths">Пути от отслеживаемого объекта к изменяемому свойству. 
        /// Должны содержать только ссылки на объекты. (к примеру, Node.Parent)
        /// На значения соответствующих объектов по данному пути будет подписка на событие изменения этого значения.
        /// В случае изменения для объекта по одному из данных путей, все объекты, на которых зависимо их свойство будут автоматически пересчитаны 
        /// (их свойство получит актуальное значение согласно <paramref name="evaluator"/>).</param>
        /// <typeparam name="TProp">Тип зависимого свойства. Должен соответствовать типу результата функции <paramref name="evaluator"/>.</typeparam>
        /// <returns>Ссылка на объект <c>this</c>, который позволяет выстраивать элегантные наборы вызовов <c>AddDependency</c></returns>
        /// <exception cref="ArgumentNullException">При <paramref name="dependentProperty"/>, 
        /// <paramref name="evaluator"/>, <paramref name="path"/> или <paramref name="paths"/> равном null.</exception>
        public DependenciesTracker<T> AddDependency<TProp>([NotNull] DependencyPropertyKey dependentProperty,
            [NotNull] Func<T, TProp> evaluator, [NotNull] ObjectPath.Path path, [NotNull] params ObjectPath.Path[] paths)
        {
            AddDependency<T, TProp>(dependentProperty, evaluator, path, paths);
            return this;
        }

        /// <summary>
        /// Корневой узел дерева наследования.
        /// </summary>
        private InheritanceTree.TypeNode Node
        {
            get { return tree.Root; }
        }

        /// <summary>
        /// Добавляет объявление зависимости свойства <paramref name="dependentProperty"/> на уровне иерархии типа <typeparamref name="TObj"/>.
        /// </summary>
        /// <remarks>Общий метод для трекера и обёрток на деревьях наследования.</remarks>
        private void AddDependency<TObj, TProp>([NotNull] DependencyPropertyKey dependentProperty,
            [NotNull] Func<TObj, TProp> evaluator, [NotNull] ObjectPath.Path path, [NotNull] ObjectPath.Path[] paths) where TObj : T
        {
            if (dependentProperty == null)
                throw new ArgumentNullException("dependentProperty");

            if (evaluator == null)
                throw new ArgumentNullException("evaluator");

            if (path == null)
                throw new ArgumentNullException("path");

            if (paths == null)
                throw new ArgumentNullException("paths");

            if (!dependentProperty.DependencyProperty.PropertyType.IsAssignableFrom(typeof(TProp)))
                throw new ArgumentException(
                    string.Format(
                        "Type of evaluator ('{0}') cannot be assigned to the type of dependent property ('{1}').",
                        typeof(TProp),
                        dependentProperty.DependencyProperty.PropertyType), "evaluator");

            tree.VerifyCanAddDependency<TObj>(dependentProperty);
            InvalidateRecalculationCaches();

            // A single path is stored as it is. With extra paths, the first path is put in front
            // and all of them are merged into one path object, so the dependent property is listed
            // under one merged key, not under each path alone.
            tree.GetNodeFor<TObj>().PropsDepsMapping.Add(dependentProperty,
                paths.Length == 0 ? path : paths.StartWith(path).Merge(),
                new DependentPropertyEvaluator(obj => evaluator((TObj)obj)));
        }

        #region Вспомогательное

        #region Деревья наследования

        /// <summary>
        /// Представляет внутреннее дерево наследования типов объектов для которых зарегистрированы зависимости.
        /// </summary>
        private sealed class InheritanceTree
        {
            /// <summary>
            /// Представляет узел дерева наследования типов.
            /// </summary>
            internal sealed class TypeNode : IEnumerable<TypeNode>
            {
                /// <summary>
                /// Создание корневого узла.
                /// </summary>
                /// <param name="type">Корневого тип.</param>
                internal TypeNode([NotNull] Type type)
                {
                    this.type = type;
                }

                /// <summary>
                /// Создание дочернего узла к узлу <paramref name="parent"/>.
                /// </summary>
                /// <param name="type">Тип создаваемого узла.</param>
                /// <param name="parent">Узел к которому будет добавлен создаваемый узел.</param>
                /// <param name="wrapper">Объект обёртка над узлом, который будет возвращён при вызове <see cref="GetWrapper{TDerived}"/></param>
                private TypeNode([NotNull] Type type, [NotNull] TypeNode parent, [NotNull] object wrapper)
                    : this(type)
                {
                    Parent = parent;
                    this.wrapper = wrapper;                    
                }

                /// <summary>
                /// Родительский типов узел.
                /// </summary>
                internal TypeNode Parent { get; private set; }

                /// <summary>
                /// Дочерние типов узлы.
                /// </summary>
                internal IEnumerable<TypeNode> Children { get { return children; } }

                /// <summary>
                /// Тип.
                /// </summary>
                internal Type Type { get { return type; } }

                /// <summary>
                /// Словарь, описывающий зависимости между зависимыми и базовыми свойствами для данного типа.
                /// </summary>
                internal PropertiesDependenciesMapping PropsDepsMapping { get { return propertiesDependenciesMapping; } }

                /// <summary>
                /// Множество объектов, который зарегистрированы для данного типа.
                /// </summary>
                internal HashSet<T> RegisteredObjects { get { return registeredObjects; } }

                /// <summary>
                /// Возвращает, является ли данный узел, корневым.
                /// </summary>
                internal bool IsRoot { get { return Parent == null; } }

                /// <summary>
                /// Возвращает обёртку над данным узлом посредством которой, разработчик может использовать возможности трекера.
                /// </summary>
                internal IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapper<TDerived>() where TDerived : T
                {
                    return (IDependenciesTrackerInheritanceWrapper<TDerived>)wrapper;
                }

                #region Перечислители
                /// <summary>
                /// Предоставляет объект-перечислитель по всем предкам, следуя снизу вверх.
                /// </summary>
                internal IEnumerable<TypeNode> Ancestors
                {
                    // The chain is built lazily and in order from the nearest level up to the
                    // root.
                    get { return IsRoot ? Enumerable.Empty<TypeNode>() : Parent.WithAncestors; }
                }

                /// <summary>
                /// Предоставляет объект-перечислитель по всем предкам, включая его самого, следуя снизу вверх.
                /// </summary>
                internal IEnumerable<TypeNode> WithAncestors
                {
                    get { return Ancestors.StartWith(this); }
                }

                /// <summary>
                /// Предоставляет объект-перечислитель по всем потомкам.
                /// </summary>
                internal IEnumerable<TypeNode> Descendants
                {
                    get
                    {
                        // Includes children at every depth, direct children first.
                        return children.Count != 0 ?
                            children.Concat(children.SelectMany(n => n.Descendants)) :
                            Enumerable.Empty<TypeNode>();
                    }
                }

                IEnumerator IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                public IEnumerator<TypeNode> GetEnumerator()
                {
                    // Enumerating a node yields the node itself and then all its descendants.
                    // VerifyCanAddNodeFor relies on this to scan the whole tree from the root.
                    return Descendants.StartWith(this).GetEnumerator();
                }
                #endregion

                /// <summary>
                /// Создаёт дочерний узел.
                /// </summary>
                internal TypeNode AddChild([NotNull] Type childType, [NotNull] object childTypeWrapper)
                {
                    // Existing children that are subclasses of the new type are moved under the
                    // new node, so the tree mirrors the class hierarchy whatever order wrappers
                    // are requested in. For example, if Derived2 (a subclass of Derived1) got its
                    // node first, a later Derived1 node becomes the parent of Derived2.
                    var replacedChildren = children.Where(n => n.type.IsSubclassOf(childType)).ToList();
                    foreach (var child in replacedChildren)
                    {
                        // Children are removed before the new node is added. Otherwise a replaced
                        // child would stay a direct child of this node as well as of the new node.
                        children.Remove(child);
                    }

                    var newChild = new TypeNode(childType, this, childTypeWrapper);
                    children.Add(newChild);

                    foreach (var child in replacedChildren)
                    {
                        // Parent must be repointed too, because Ancestors and WithAncestors walk
                        // Parent, not the children sets.
                        child.Parent = newChild;
                    }

                    newChild.children.UnionWith(replacedChildren);

                    return newChild;
                }

                /// <summary>
                /// Дочерние узлы.
                /// </summary>
                private readonly HashSet<TypeNode> children = new HashSet<TypeNode>();

                /// <summary>
                /// Тип, который должен содержать в себе данный узел.
                /// </summary>
                private readonly Type type;

                /// <summary>
                /// Зависимости для данного типа и его отношение к базовым типам.
                /// </summary>
                private readonly PropertiesDependenciesMapping propertiesDependenciesMapping = new PropertiesDependenciesMapping();

                /// <summary>
                /// Набор объектов, зарегистрированных для данного типа.
                /// </summary>
                private readonly HashSet<T> registeredObjects = new HashSet<T>();

                /// <summary>
                /// Обёртка над данным узлом, для этого типа.
                /// </summary>
                private readonly object wrapper;
            }

            /// <summary>
            /// Создаёт дерево наследования с корнем типом <see cref="T"/>.
            /// </summary>
            public InheritanceTree()
            {
                nearestNodeCache = new Cache<Type, TypeNode>(type => GetNearestNodeForType(type, root));
            }

            /// <summary>
            /// Корневой узел.
            /// </summary>
            internal TypeNode Root { get { return root; } }

            /// <summary>
            /// Возвращает узел с объявлением зависимостей для класса типа <see cref="TDerived"/> или null, если такого узла нет.
            /// </summary>
            internal TypeNode GetInheritorNodeFor<TDerived>() where TDerived : T
            {
                // Each type has at most one node, so SingleOrDefault finds either the node or
                // null. The root is not searched here.
                return root.Descendants.SingleOrDefault(n => n.Type == typeof(TDerived));
            }

            /// <summary>
            /// Возвращает по типу node для типа <see cref="T"/>.
            /// </summary>
            internal TypeNode GetNodeFor<TNodeType>() where TNodeType : T
            {
                // The root is matched by type, not stored among the descendants.
                return typeof(TNodeType) == typeof(T) ? root : GetInheritorNodeFor<TNodeType>();
            }

            /// <summary>
            /// Возвращает ближайший node узла типа объекта <paramref name="obj"/>.
            /// Ближайший означает что, в случае когда для объекта <paramref name="obj"/>
            /// присутствует объявление зависимостей в полном объёме, а для объекта типа наследника
            /// объявления зависимостей отсутствует, то мы вернём node для типа объекта <paramref name="obj"/>, из-за полноты объявления, которое присутствует для этого типа,
            /// в противном случае мы вернём node для типа наследника объекта <paramref name="obj"/>, но это возможно если и только если объявление зависимостей для объекта с наименьшей глубиной отсутствует,
            /// это можно объяснить тем, что объект не сможет обработать разницу в типах между предком и потомком и лучше для него вообще не обрабатывать зависимости, нежели обработать его неполностью.
            /// </summary>
            /// <param name="obj">Объект, для которого вычисляется ближайший node.</param>
            /// <returns>Ближайший node узла типа объекта <paramref name="obj"/>.</returns>
            internal TypeNode GetNearestNodeForObject([NotNull] T obj)
            {
                // Keyed by runtime type, not by object, so all instances of one class share the
                // result. AddNode clears it because a new node can change the nearest node for
                // types already cached.
                return nearestNodeCache[obj.GetType()];
            }

            /// <summary>
            /// Создаёт узел наследника для типа <typeparamref name="TDerived"/> или возвращает уже существующий.
            /// Обёртка который принадлежит вызвавшему типов node над node для типа <typeparamref name="TDerived"/>, даже если этот node уже существовал.
            /// </summary>
            /// <returns>Node для типа <typeparamref name="TDerived"/>.</returns>
            internal TypeNode AddNode<TDerived>([NotNull] IDependenciesTrackerInheritanceWrapper<TDerived> wrapper) where TDerived : T
            {
                nearestNodeCache.Invalidate();
                return AddNode(wrapper, root);
            }

            /// <summary>
            /// Выполняет проверку, полностью ли зарегистрирован объект на всех уровнях иерархии для него.
            /// </summary>        
            internal bool IsObjectRegisteredOnAllLevelsOfHierarhy([NotNull] T obj)
            {
                var node = GetNearestNodeForObject(obj);
                // An object counts as fully registered only when it is in the registered set of
                // its nearest node and of every ancestor up to the root. An instance of a derived
                // class must therefore be registered once through the tracker and once through
                // each wrapper on its chain, in any order.
                return node.WithAncestors.All(n => n.RegisteredObjects.Contains(obj));
            }

            /// <summary>
            /// Выполняет проверку, возможно ли добавить зависимость свойства <paramref name="dependentProperty"/> на данном уровне иерархии.
            /// Зависимость нельзя объявить на одном уровне иерархии дважды, 
            /// а также на уровень ниже и на уровень выше, при наличии объявления зависимости на одном из этих уровней.
            /// Также, нельзя объявлять зависимости, если для какого-либо близкого или более низкого типа, уже зарегистрированы объекты.
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            /// <typeparam name="TNodeType">Тип node на котором хранится объявление зависимости.</typeparam>
            internal void VerifyCanAddDependency<TNodeType>([NotNull] DependencyPropertyKey dependentProperty) where TNodeType : T
            {
                var node = GetNodeFor<TNodeType>();

                // A property may not be added if it is already mapped on this level or any
                // ancestor, whether declared or overridden. It may not be added either if a
                // descendant already declares it. Overrides on descendants are allowed, because
                // they refine this declaration.
                var nodeShouldNotContainsDependency =
                    node.WithAncestors.FirstOrDefault(n => n.PropsDepsMapping.ContainsProperty(dependentProperty)) ??
                    node.Descendants
                        .Where(n => n.PropsDepsMapping.ContainsProperty(dependentProperty))
                        .FirstOrDefault(n => n.PropsDepsMapping[dependentProperty].IsDeclaration);

                if (nodeShouldNotContainsDependency != null)
                {
                    // The message depends on where the conflict was found: the root is reached
                    // through the tracker, any other level through a wrapper.
                    var message = nodeShouldNotContainsDependency.IsRoot ?
                        "Dependency for property {0} of class {1} has been already added via tracker for class {2}. Not allowed add dependency for one property twice." :
                        (nodeShouldNotContainsDependency.PropsDepsMapping[dependentProperty].IsDeclaration ? 
                        "Dependency for property {0} of class {1} has been already added via wrapper for class {2}. Not allowed add dependency for one property twice." :
                        "Dependency for property {0} of class {1} has been overriden via wrapper for class {2}. Not allowed add dependency for property with dependency overriden on same or previous levels of hierarchy.");
                    throw new InvalidOperationException(string.Format(message, dependentProperty.DependencyProperty.Name, dependentProperty.DependencyProperty.OwnerType, nodeShouldNotContainsDependency.Type));
                }

                VerifyRegisteredObjectsNotExists(node);
            }

            /// <summary>
            /// Выполняет проверку, возможно ли переопределить зависимость (зависимость объявлена через tracker) свойства <paramref name="dependentProperty"/> на данном уровне иерархии.
            /// Проверка позволяет переопределить зависимость, если и только если, предварительно мы 
            /// не объявляли зависимости свойств типа д.б. пермпеопределены на данном уровне, того же уровня и более высоких по иерархии уровней.
            /// Также, нельзя объявлять зависимости, если для какого-либо близкого или более низкого типа, уже зарегистрированы объекты.
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            /// <typeparam name="TDerived">Тип node на котором происходит объявление переопределения зависимости.</typeparam>
            internal void VerifyCanOverrideDependency<TDerived>([NotNull] DependencyPropertyKey dependentProperty) where TDerived : T
            {
                var node = GetInheritorNodeFor<TDerived>();

                // An override is rejected if this level already maps the property in any form, or
                // if a descendant declares it. Declarations on ancestors are required, not
                // rejected.
                var nodeShouldContainsDependency =
                    node.PropsDepsMapping.ContainsProperty(dependentProperty) ?
                    node :
                    node.Descendants
                        .Where(n => n.PropsDepsMapping.ContainsProperty(dependentProperty))
                        .FirstOrDefault(n => n.PropsDepsMapping[dependentProperty].IsDeclaration);

                if (nodeShouldContainsDependency != null)
                {
                    var message = nodeShouldContainsDependency.PropsDepsMapping[dependentProperty].IsDeclaration ?
                        "Dependency for property {0} of class {1} has been added via wrapper for class {2}. Not allowed override dependency for property with dependency added on same or next levels of hierarchy." :
                        "Dependency for property {0} of class {1} has been already overriden via wrapper for class {2}. Not allowed override dependency for one property on the same level of hierarchy twice.";
                    throw new InvalidOperationException(string.Format(message, dependentProperty.DependencyProperty.Name, dependentProperty.DependencyProperty.OwnerType, nodeShouldContainsDependency.Type));
                }

                VerifyRegisteredObjectsNotExists(node);
            }

            /// <summary>
            /// Проверяет, что для <paramref name="node"/> и всех его потомков нет зарегистрированных объектов.
            /// </summary>
            private static void VerifyRegisteredObjectsNotExists([NotNull] TypeNode node)
            {
                // Registered objects on this level or any descendant block changes, because their
                // evaluator caches and subscriptions were built from the current dependencies.
                var nodeShouldNotContainsRegisteredObjects =
                    node.RegisteredObjects.Count > 0 ?
                    node :
                    node.Descendants.FirstOrDefault(n => n.RegisteredObjects.Count > 0);

                if (nodeShouldNotContainsRegisteredObjects != null)
                {
                    throw new InvalidOperationException(
                            string.Format(
                            "At the level of class {0} {1} registered object(s) exist(s). Not allowed add or override dependency with existing registered objects on the same or next levels of hierarchy.",
                            nodeShouldNotContainsRegisteredObjects.Type,
                            nodeShouldNotContainsRegisteredObjects.RegisteredObjects.Count));
                }
            }

            /// <summary>
            /// Выполняет проверку существования объектов на более высоких уровнях иерархии для типа <typeparamref name="TDerived"/>.
            /// </summary>
            internal void VerifyCanAddNodeFor<TDerived>() where TDerived : T
            {
                // Collects the runtime types of all objects registered on any node. Subclasses of
                // TDerived count as well as TDerived itself.
                var registeredTypes = root.SelectMany(n => n.RegisteredObjects).Distinct().Select(obj => obj.GetType()).Distinct();
                var registeredTypeInheritor = registeredTypes.FirstOrDefault(type => type.IsSameClassOrSubclassOf(typeof (TDerived)));

                if (registeredTypeInheritor == null)
                    return; // в любом случае, после этой проверки, предок может быть инициализирован.

                var message = string.Format("Instance of class '{0}' has been registered. Instances of class '{1}' or its inheritors must be registered after requesting wrapper for class '{1}'.", registeredTypeInheritor, typeof (TDerived));
                throw new InvalidOperationException(message);
            }

            /// <summary>
            /// Выполняет проверку существования объявлений зеависимостей на предках для зависимых свойств/объявлений зависимостей/объявлении переопределения (через метод AddDependency) типа <typeparamref name="TNodeType"/>.
            /// В случае если имеются объявленные переопределения свойств, для которых не объявленны зависимости для предка.
            ///     Объявление переопределений без объявления предков, является неполным объявленем, а значит типа d. контракт для трекига зависимостей не выполняется, значит все объекты, регистрирующиеся позже далее по цепочке, будут заведомо обработаны не так, как ожидается.
            /// В случае если имеются объявленные зависимости свойств, для которых не объявленны объявления зависимостей для предка.
            ///     Объявление зависимостей без объявления предков, является полным объявленем зависимостей, но это не является целесообразным, так как далее по цепочке зависимости будут как минимум переопределены (использование метода OverrideDependeny).
            ///     Однако это также нарушает seial controct трекинга, так как достаточность деклараций зависимости на уровнях иерархии будет иметь смысл только в том случае, когда декларация/объявление объявлено на предке (относительно уровня иерархии для которого он декларирован), а не так как в противном случае, очень неочевидно подразумевается, поэтому это также нарушает трекинг зависимостей.
            /// </summary>
            internal void VerifyCanRegisterObjectFor<TNodeType>() where TNodeType : T
            {
                // At the root there is nothing above to be incomplete, so registration through the
                // tracker itself needs no check.
                if (typeof(TNodeType) == typeof(T))
                    return; // На уровне <see cref="T"/> объявлять зависимости не разрешается, поэтому вернее всего, что эта функция вызвана DependenciesTracker с типом T.

                var node = GetNodeFor<TNodeType>();

                // неоредшенные предком объявления переопределения свойства
                var declaredOverridenPropertiesWithoutDeclarationAt =
                    node.WithAncestors
                    .Except(root.AsSequence())
                    .Select(n => new { n, pdm = n.PropsDepsMapping })
                    .SelectMany(a => a.pdm.DependentProperties.Select(
                            prop => new { a, prop }))
                    .Where(a => a.a.pdm[a.prop].IsOverriding)
                    .Select(a => a.prop);

                // неореднешенные предком декларации зависимости свойства
                var declaredDeclarativeProperties =
                node.Ancestors
                    .Select(n => new { n, pdm = n.PropsDepsMapping })
                    .SelectMany(a => a.pdm.DependentProperties.Select(
                            prop => new { a, prop }))
                    .Where(a => a.a.pdm[a.prop].IsDeclaration)
                    .Select(a => a.prop);

                // непредопределённые декларации зависимости свойства
                var notDeclaredDeclarativeProperties =
                    declaredOverridenPropertiesWithoutDeclarationAt
                    .Except(
                        declaredDeclarativeProperties);

                // проверяем все имеющиеся в трекере зависимости

                if (!notDeclaredDeclarativeProperties.Any())
                    return;

                var message = "Tracker contains incomplete dependencies (dependencies, wich was overriden, but was not added via 'AddDependency') on level from root type ({0}) to type {1}. Not allowed to register objects on levels with incomplete dependecies. Incomplete dependencies are:" + Environment.NewLine +
                              notDeclaredDeclarativeProperties.Select(dpk => string.Format("property {0} of type {1}", dpk.DependencyProperty.Name, dpk.DependencyProperty.OwnerType)).Join(";" + Environment.NewLine) + ".";
                throw new System.InvalidOperationException(string.Format(message, root.Type, typeof(TNodeType)));
            }
            #region Статическое
            /// <summary>
            /// Возвращает по типу <paramref name="type"/> ближайший узел среди потомков узла <paramref name="node"/>.
            /// </summary>
            private static TypeNode GetNearestNodeForType([NotNull] Type type, [NotNull] TypeNode node)
            {
                if (type == node.Type)
                    return node;

                // Picks the child whose type is the object's type or a base of it. Siblings are
                // never related, so SingleOrDefault sees at most one match. When none matches, the
                // current node is the nearest declared level.
                var childNode = node.Children.SingleOrDefault(n => type.IsSameClassOrSubclassOf(n.Type));
                if (childNode == null)
                    return node;

                return GetNearestNodeForType(type, childNode);
            }

            /// <summary>
            /// Создаёт узел наследника для типа <typeparamref name="TDerived"/> внутри уля <paramref name="node"/> или возвращает уже существующий.
            /// Обёртка который принадлежит вызвавшему типов node над node для типа <typeparamref name="TDerived"/>, даже если этот node уже существовал.
            /// </summary>
            /// <param name="node">Узел, по которому необходимо распространяться для создания нового типа.</param>
            /// <returns>Node для типа <typeparamref name="TDerived"/>.</returns>
            private static TypeNode AddNode<TDerived>([NotNull] IDependenciesTrackerInheritanceWrapper<TDerived> wrapper, [NotNull] TypeNode node) where TDerived : T
            {
                // IsSubclassOf is strict, so this finds the child that is a proper base of
                // TDerived and descends into it. At most one such child exists, because children
                // are unrelated after AddChild reparents them. A node for TDerived itself is not
                // found here; GetWrapperFor returns an existing node before calling this.
                var childNode = node.Children.SingleOrDefault(n => typeof(TDerived).IsSubclassOf(n.Type));
                return childNode == null ? node.AddChild(typeof(TDerived), wrapper) : AddNode(wrapper, childNode);
            }

            #endregion
            /// <summary>
            /// Корневой тип.
            /// </summary>
            private readonly TypeNode root = new TypeNode(typeof(T));

            /// <summary>
            /// Кэширование в <see cref="GetNearestNodeForObject"/>.
            /// </summary>
            private readonly Cache<Type, TypeNode> nearestNodeCache;
            #endregion
        }

        /// <summary>
        /// Представляет структуру, описывающию зависимости между зависимыми и базовыми свойствами для типа.
        /// </summary>
        /// <remarks>
        /// Существует 2 основных вида зависимостей
        ///     1) декларирование для типа или переопределение декларирования в наследнике для одного типа (через метод AddDependency)
        ///     2) переопределение декларирования для наследника (через методы Wrapper'а)
        /// </remarks>
        private sealed class PropertiesDependenciesMapping
        {
            /// <summary>
            /// Вовращает, существует ли на данном уровне зависимость свойства <paramref name="dependentProperty"/>.
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            internal bool ContainsProperty(DependencyPropertyKey dependentProperty)
            {
                return dependentProperties.Contains(dependentProperty);
            }

            /// <summary>
            /// Возвращает, существует ли на данном уровне зависимость для объекта извлекаемого по <paramref name="path"/> относительно отслеживаемого объекта.
            /// </summary>
            /// <param name="path">Путь относительно отслеживаемого объекта.</param>
            internal bool ContainsPath([NotNull] ObjectPath.Path path)
            {
                return paths.Contains(path);
            }

            /// <summary>
            /// Выполняет добавление зависимости свойства <paramref name="dependentProperty"/> для пути <paramref name="path"/> относительно объекта, к которому привязан <see cref="TypeNode"/>.
            /// </summary>
            internal void Add([NotNull] DependencyPropertyKey dependentProperty, ObjectPath.Path path, [NotNull] DependentPropertyEvaluator evaluator)
            {
                // Dictionary.Add throws on a second entry for the same property on one level. The
                // verify methods reject that case before Add is called.
                evaluators.Add(dependentProperty, evaluator);
                dependentProperties.Add(dependentProperty);
                // A null path registers the property without a path. It is then reached only
                // through full recalculation or through paths from other levels.
                if (path != null)
                {
                    pathToDependentProperties.Add(path, dependentProperty);
                    paths.Add(path);
                }
            }

            /// <summary>
            /// Возвращает объект, <see cref="DependentPropertyEvaluator"/>, представляющий значение для данного <paramref name="dependentProperty"/>.
            /// </summary>
            internal DependentPropertyEvaluator this[[NotNull] DependencyPropertyKey dependentProperty]
            {
                get { return evaluators[dependentProperty]; }
            }

            /// <summary>
            /// Возвращает итератор по зависимым свойствам для пути <paramref name="path"/>.
            /// </summary>
            internal IEnumerable<DependencyPropertyKey> this[[NotNull] ObjectPath.Path path]
            {
                get { return pathToDependentProperties[path]; }
            }

            /// <summary>
            /// Возвращает объект перечислитель по зависимым свойствам.
            /// </summary>
            internal IEnumerable<DependencyPropertyKey> DependentProperties { get { return dependentProperties; } }

            /// <summary>
            /// Возвращает объект перечислитель по путям.
            /// </summary>
            internal IEnumerable<ObjectPath.Path> Paths { get { return paths; } }

            /// <summary>
            /// Карта из зависимораз в базового свойства в <see cref="DependencyPropertyKey"/> в <see cref="DependentPropertyEvaluator"/>.
            /// </summary>
            private readonly Dictionary<DependencyPropertyKey, DependentPropertyEvaluator> evaluators = new Dictionary<DependencyPropertyKey, DependentPropertyEvaluator>();

            /// <summary>
            /// Хеш-таблица зависимых свойств.
            /// </summary>
            private readonly HashSet<DependencyPropertyKey> dependentProperties = new HashSet<DependencyPropertyKey>();

            /// <summary>
            /// Таблица путей и зависимых от каждого пути свойств.
            /// </summary>
            private readonly HashSetMultiDictionary<ObjectPath.Path, DependencyPropertyKey> pathToDependentProperties = new HashSetMultiDictionary<ObjectPath.Path, DependencyPropertyKey>();

            /// <summary>
            /// Хеш-таблица путей.
            /// </summary>
            private readonly HashSet<ObjectPath.Path> paths = new HashSet<ObjectPath.Path>();
        }

        /// <summary>
        /// Представляет функцию-вычислитель зависимости.
        /// </summary>
        /// <remarks>
        /// Существует 3 типа таких вычислителей:
        ///    1) декларирование для типа
        ///    2) переопределение декларирования для типа наследника из уровня сверху
        ///    3) переопределение декларирования для типа наследника на том же уровне
        /// Так как переопределение декларирования на том же уровне не разрешается, расмотрим каждый из двух видов функций отдельно.
        /// 1) Декларирование для типа
        ///     Представлено через функцию <see cref="evaluator"/>, которая вычисляет за единственное действие результат. Иначе говоря, декларация зависимости для типа добавляется единственной функцией.
        /// 2) Переопределение декларирования для наследника
        ///     Представлено через функцию <see cref="overridenEvaluator"/>, которая является частичной (от англ. overriden - перекрытый) функцией вычисления, так как для их вычисления требует обязательного указания результат предыдущей функции, 
        ///     для это используется функция доступа к отложенному (от англ. lazy) значению предка <see cref="baseValueLazy"/>, а так также указываются собственные частичные вычисления которые относятся только к данному узлу иерархии.
        ///     так, т.к функция вычисления результата является вычисляемой, то вычисления будут по сути являться цепочкой вычислений.
        /// <para>Также переопределение требует, чтобы на самом верху иерархии в дочернем узле было добавлено еще одно объявление (не переопределение) вычилителя для декларирования.
        /// Логически понятно, что первое объявление дожно быть односложным (простым) (не может и не должно быть составным/переопределённым/дочерним), потому что
        /// все действия производимые в дочерних классах, должны быть производны от базовых суцностей, от которых произит быть начат отсчёт действий.
        ///  Все дочерние вычислители требуют для своего вычисления части результата от предков, поэтому имеет смысл только первое объявление - 
        ///  объявление, непереопределённое объявление
        /// </para>
        /// </remarks>
        private sealed class DependentPropertyEvaluator
        {
            /// <summary>
            ///  Создаёт вычислитель зависимости для первичного объявления зависимости.
            /// </summary>
            /// <param name="evaluator">Функция, представляющая вычислитель зависимости.</param>
            internal DependentPropertyEvaluator([NotNull] Func<T, object> evaluator)
            {
                this.evaluator = evaluator;
            }

            /// <summary>
            /// Создаёт вычислитель зависимости, который переопределяет исходный <paramref name="node"/>.
            /// </summary>
            /// <param name="overridenEvaluator">Функция, представляющая переопределённый вычислитель зависимости.</param>
            /// <param name="node">Исходный <see cref="TypeNode"/> для которого будет выполняться переопределение.</param>
            internal DependentPropertyEvaluator([NotNull] Func<T, Func<object>, object> overridenEvaluator, [NotNull] InheritanceTree.TypeNode node)
            {
                this.overridenEvaluator = overridenEvaluator;
                this.node = node;
            }

            /// <summary>
            /// Является ли переопределением объявления.
            /// </summary>
            /// <value>
            /// <c>True</c> если данный вычислитель объявлен как переопределённый для ранее объявленного вычислителя в предке.
            /// <c>False</c> иначе.
            /// </value>
            internal bool IsOverriding{ get { return evaluator == null; } }

            /// <summary>
            /// Является ли объявлением.
            /// </summary>
            /// <value>
            /// <c>True</c> если данный вычислитель объявлен как вычислитель, который добавляется впервые (не переопределённый для ранее объявленного вычислителя в предке).
            /// <c>False</c> иначе.
            /// </value>
            internal bool IsDeclaration { get { return evaluator != null; } }

            /// <summary>
            /// Выполняет вычисления и присваивает объекту новое значение зависимого свойства.
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            /// <param name="dependencyObject">Объект, свойство которого требуется обновить.</param>
            internal void RecalculatePropertyValue([NotNull] DependencyPropertyKey dependentProperty, [NotNull] T dependencyObject)
            {
                // A declaration replaces the value outright. An override receives the inherited
                // value lazily.
                if (this.IsDeclaration)
                {
                    DeclarationRecalculatePropertyValue(dependentProperty, dependencyObject);
                    return;
                }

                OverridenRecalculatePropertyValue(dependentProperty, dependencyObject);
            }

            /// <summary>
            /// Выполняет вычисления и присваивает объекту новое значение зависимого свойства.
            /// </summary>
            private void DeclarationRecalculatePropertyValue([NotNull] DependencyPropertyKey dependentProperty, [NotNull] T dependencyObject)
            {
                dependencyObject.SetValue(dependentProperty, evaluator(dependencyObject));
            }

            /// <summary>
            /// Выполняет вычисления и присваивает объекту новое значение зависимого свойства.
            /// </summary>
            private void OverridenRecalculatePropertyValue([NotNull] DependencyPropertyKey dependentProperty, [NotNull] T dependencyObject)
            {
                // The base value is passed lazily. The ancestor evaluator chain runs only if the
                // override calls the delegate, and it runs again on every call.
                dependencyObject.SetValue(dependentProperty, overridenEvaluator(dependencyObject, () => GetBaseEvaluator(dependentProperty, node)(dependencyObject)));
            }

            /// <summary>
            /// Получает вычислитель зависимости, который указан в первичном объявлении зависимости для типы
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            /// <param name="node"><see cref="TypeNode"/>, который требуется обработать.</param>
            private static Func<T, object> GetBaseEvaluator([NotNull] DependencyPropertyKey dependentProperty, [NotNull] InheritanceTree.TypeNode node)
            {
                // First starts above the node that holds the override and throws if no ancestor
                // maps the property. VerifyCanRegisterObjectFor rejects registration while an
                // override has no declaration above it, so a tracked object always has one.
                var ancestor = node.Ancestors.First(n => n.PropsDepsMapping.ContainsProperty(dependentProperty));
                var propertyEvaluator = ancestor.PropsDepsMapping[dependentProperty];

                if (propertyEvaluator.IsDeclaration)
                    return propertyEvaluator.evaluator;

                // декларация переопределения вычислителя
                return obj => propertyEvaluator.overridenEvaluator(obj, () => GetBaseEvaluator(dependentProperty, ancestor)(obj));
            }

            /// <summary>
            /// Вычислитель как функция, которая указывается для декларации зависимости для типа.
            /// </summary>
            private readonly Func<T, object> evaluator;

            /// <summary>
            /// Вычислитель как функция, которая указывается для переопределения декларации для наследника.
            /// </summary>
            private readonly Func<T, Func<object>, object> overridenEvaluator;

            /// <summary>
            /// node на котором был создан данный вычислитель.
            /// </summary>
            private readonly InheritanceTree.TypeNode node;
        }

        /// <summary>
        /// Приостанавливает отслеживание объекта до вызова <see cref="Dispose"/>.
        /// </summary>
        private struct WithoutTrackingOfHelper<TObj> : IDisposable where TObj : T
        {
            internal WithoutTrackingOfHelper([NotNull] DependenciesTracker<T> tracker, [NotNull] TObj trackingObject)
            {
                // Pausing happens in the constructor, so the pause starts when WithoutTrackingOf
                // returns and lasts until Dispose.
                tracker.PauseTrackingOf(trackingObject);
                this.tracker = tracker;
                this.trackingObject = trackingObject;
            }

            public void Dispose()
            {
                tracker.ResumeTrackingOf(trackingObject);
            }

            /// <summary>
            /// Трекер, для которого будет осуществлён временное прекращение обработки зависимостей.
            /// </summary>
            private readonly DependenciesTracker<T> tracker;

            /// <summary>
            /// Отслеживаемый объект, для которого будет осуществлён временное прекращение обработки зависимостей.
            /// </summary>
            private readonly TObj trackingObject;
        }
        #endregion

        #region Регистрация

        /// <summary>
        /// Регистрирует <paramref name="dependencyObject"/> в трекере.
        /// В случае если ранее были объявлены все зависимости независимого автоматического вычисления зависимых свойств, регистрация применяется не сразу.
        /// Регистрация применяется если и только если все зависимости для данного объекта были полностью объявлены.
        /// Если состояние трекера таково, что зависимости не были объявлены для отдельных типов (но будут объявлены в дальнейшем), то 
        /// после полного объявления зависимостей все ранее произведённые регистрации <paramref name="dependencyObject"/> вступят в силу.
        /// </summary>
        /// <remarks>Перегрузка <see cref="Register(T)"/> является вспомогательным методом, для устранения повторных проверок в
        /// методах, общих для обёрток на деревьях наследования и методы класса Tracker.</remarks>
        private void Register<TObj>([NotNull] TObj dependencyObject) where TObj : T
        {
            var node = tree.GetNodeFor<TObj>();

            // Completeness of the declarations is checked only when the first object arrives at a
            // node. VerifyCanAddDependency and VerifyCanOverrideDependency forbid changing
            // dependencies while objects are registered, so the result cannot change for later
            // objects.
            if (node.RegisteredObjects.Count == 0)
            {
                // verifying for add registered objects on node

                tree.VerifyCanRegisterObjectFor<TObj>();
            }

            node.RegisteredObjects.Add(dependencyObject);
            // The handler is subscribed to the node's paths once, when the first object registers
            // on that node. UnRegister unsubscribes on the last one, so the number of
            // subscriptions per path does not grow with the number of objects.
            if (node.RegisteredObjects.Count == 1)
            {
                foreach (var path in node.PropsDepsMapping.Paths)
                {
                    path.PathDataChanged += this.PathDataChanged;
                }
            }

            // The check is made after every registration. Tracking starts on the call that
            // completes the chain, not on the first one.
            if (tree.IsObjectRegisteredOnAllLevelsOfHierarhy(dependencyObject))
            {
                completelyRegisteredObjects.Add(dependencyObject);

                // A paused object is marked complete but not started. ResumeTrackingOf starts it
                // when the pause count drops to zero.
                if (!pausedObjects.Contains(dependencyObject))
                    StartTrackingOf(dependencyObject);
            }
        }

        /// <summary>
        /// Удаляет регистрацию <paramref name="dependencyObject"/> в трекере.
        /// </summary>
        /// <remarks>Перегрузка <see cref="UnRegister(T)"/> является вспомогательным методом, для устранения повторных проверок в
        /// методах, общих для обёрток на деревьях наследования и методы класса Tracker.</remarks>
        private void UnRegister<TObj>([NotNull] TObj dependencyObject) where TObj : T
        {
            var node = tree.GetNodeFor<TObj>();
            
            node.RegisteredObjects.Remove(dependencyObject);
            // Mirrors the subscription made on the first registration. It removes the handler only
            // when the node has no objects left.
            if (node.RegisteredObjects.Count == 0)
            {
                foreach (var path in node.PropsDepsMapping.Paths)
                {
                    path.PathDataChanged -= this.PathDataChanged;
                }
            }

            // Remove returns false for an object that was never complete, so StopTrackingOf runs
            // only for objects that had started tracking. A paused object already stopped when it
            // was paused.
            if (completelyRegisteredObjects.Remove(dependencyObject)
                && !pausedObjects.Contains(dependencyObject))
                StopTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Выполняет приостановку отслеживания зависимостей для <paramref name="dependencyObject"/>.
        /// Эффект действия будет наблюдаться при условии, что объект полностью зарегистрирован в трекере.
        /// Зависимости объекта не будут вычисляться пока трекер не будет отменён (<see cref="ResumeTrackingOf"/>).
        /// Может вызываться несколько раз, отмена каждого вызова будет иметь увеличивать глубину ожидания открытия отслеживания.
        /// </summary>
        /// <remarks>Перегрузка <see cref="PauseTrackingOf(T)"/> является вспомогательным методом, для устранения повторных проверок в
        /// методах, общих для обёрток на деревьях наследования и методы класса Tracker.</remarks>
        private void PauseTrackingOf<TObj>([NotNull] TObj dependencyObject) where TObj : T
        {
            // pausedObjects counts nested pauses. Only the first pause (count becomes 1) stops a
            // fully registered object, and later pauses just increase the count.
            if (pausedObjects.AddOne(dependencyObject) == 1 && completelyRegisteredObjects.Contains(dependencyObject)) // если произошло передфигурирывание первичного (не зарегистрированного) объекта
                StopTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Выполняет отмену <see cref="PauseTrackingOf"/> в отношении обработки зависимостей для <paramref name="dependencyObject"/>.
        /// Эффект действия будет наблюдаться при условии, что объект полностью зарегистрирован в трекере.
        /// Если этот метод был вызван для неприостановленного объекта, то поведения его будет неопределённым (может бросить исключение или не бросить).
        /// </summary>
        /// <remarks>Перегрузка <see cref="ResumeTrackingOf(T)"/> является вспомогательным методом, для устранения повторных проверок в
        /// методах, общих для обёрток на деревьях наследования и методы класса Tracker.</remarks>
        private void ResumeTrackingOf<TObj>([NotNull] TObj dependencyObject) where TObj : T
        {
            // Tracking restarts only when the last pause is undone (count back to 0) and the
            // object is fully registered. For objects that are not complete, the count alone
            // changes.
            if (pausedObjects.RemoveOne(dependencyObject) == 0 && completelyRegisteredObjects.Contains(dependencyObject))  // если все деконструкции (отменены) и если точно неизвестно зарегистрирован ли объект полностью ранее
                StartTrackingOf(dependencyObject);
        }

        /// <summary>
        /// Выполняет подбор зависимостей для объекта и подписку на события изменения значений для объектов, соответствующих путям этих зависимостей и в последствии их обработку при событии.
        /// </summary>
        /// <param name="dependencyObject">Объект, для которого будет выполняться метод.</param>
        private void StartTrackingOf([NotNull] T dependencyObject)
        {
            var node = tree.GetNearestNodeForObject(dependencyObject);
            // Paths come from the nearest node and all its ancestors, so the object is watched for
            // changes along paths declared on every level of its chain.
            foreach (var path in node.WithAncestors.SelectMany(n => n.PropsDepsMapping.Paths))
            {
                path.StartTrackingChanges(dependencyObject);
            }

            // All dependent properties are recalculated right after tracking starts or resumes.
            // Changes made while paused or before registration are reflected at that point.
            RecalculateDependentPropertiesValues(dependencyObject);
        }

        /// <summary>
        /// Выполняет подбор зависимостей для объекта и подписку на события изменения значений для объектов, соответствующих путям этих зависимостей.
        /// </summary>
        /// <param name="dependencyObject">Объект, для которого будет выполняться метод.</param>
        private void StopTrackingOf([NotNull] T dependencyObject)
        {
            var node = tree.GetNearestNodeForObject(dependencyObject);
            foreach (var path in node.WithAncestors.SelectMany(n => n.PropsDepsMapping.Paths))
            {
                path.StopTrackingChanges(dependencyObject);
            }
        }

        #endregion
        /// <summary>
        /// Выполняет обработки зависимостей для объекта при изменении объекта значения по <paramref name="path"/> относительно объекта <paramref name="dependencyObject"/>.
        /// </summary>
        /// <param name="path">Путь как зависимость на который подписан метод обработки.</param>
        /// <param name="dependencyObject">Объект на котором был изменен объект по пути <paramref name="path"/>.</param>
        private void PathDataChanged(ObjectPath.Path path, DependencyObject dependencyObject)
        {
            // Handlers are subscribed only through Register, which holds objects of type T, so the
            // cast holds for paths raised for registered objects.
            RecalculateDependentPropertiesValues((T)dependencyObject, path);
        }

        /// <summary>
        /// Удобный вызов, позволяет приостановить и в последствии продолжить отслеживание зависимостей объекта <paramref name="obj"/> используя конструкцию using.
        /// Можно записать так:
        /// <example>
        ///     using(tracker.WithoutTrackingOf(obj)) {...}
        /// </example>
        /// </summary>
        public IDisposable WithoutTrackingOf([NotNull] T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            // The struct is boxed into IDisposable. Dispose therefore acts on the boxed copy, and
            // each using block resumes exactly once.
            return new WithoutTrackingOfHelper<T>(this, obj);
        }

        #region Зависимости и пересчёт

        /// <summary>
        /// Отменяет кэширования используемые при коррекции зависимостей.
        /// </summary>
        private void InvalidateRecalculationCaches()
        {
            // Both caches hold evaluators resolved from the tree. They are cleared whenever a
            // dependency, an override or a node is added, because any of these can change which
            // level supplies a property.
            evaluatorsByPathCache.Clear();
            allTypeEvaluatorsCache.Clear();
        }

        /// <summary>
        /// Возвращает объект перечислитель по функциям обновления значений зависимых свойств для полной переустановки зависимостей.
        /// </summary>
        /// <param name="dependencyObject">Объект, для него будут возвращены функции.</param>
        private IEnumerable<Action<T>> GetEvaluatorsFor([NotNull] T dependencyObject)
        {
            // inside type evaluators caching
            // by type evaluators caching

            var evaluators = allTypeEvaluatorsCache[dependencyObject.GetType()];
            // An empty list is taken as not yet filled. The list comes from the multi-dictionary,
            // so filling it fills the cached entry.
            if (evaluators.Count == 0)
            {
                FillCache(evaluators, tree.GetNearestNodeForObject(dependencyObject), n => n.PropsDepsMapping.DependentProperties);
            }

            return evaluators;
        }

        /// <summary>
        /// Возвращает объект перечислитель по функциям обновления значений зависимых свойств для пути <paramref name="path"/> для объекта <paramref name="dependencyObject"/>.
        /// </summary>
        /// <param name="dependencyObject">Объект, для него будут возвращены функции.</param>
        /// <param name="path">Путь для которого будут возвращены функции обновления.</param>
        private IEnumerable<Action<T>> GetEvaluatorsFor([NotNull] T dependencyObject, [NotNull] ObjectPath.Path path)
        {
            ListMultiDictionary<ObjectPath.Path, Action<T>> innerTypeCache;
            // The outer cache is per runtime type and the inner one is per path. The same path can
            // map to different evaluators for different classes.
            if (!evaluatorsByPathCache.TryGetValue(dependencyObject.GetType(), out innerTypeCache))
            {
                innerTypeCache = new ListMultiDictionary<ObjectPath.Path, Action<T>>();
                evaluatorsByPathCache.Add(dependencyObject.GetType(), innerTypeCache);
            }
            
            var evaluators = innerTypeCache[path];
            if (evaluators.Count == 0)
            {
                // Only properties mapped to this exact path on some level of the chain are
                // gathered. Properties that depend on other paths are not recalculated.
                FillCache(evaluators, tree.GetNearestNodeForObject(dependencyObject), n => (n.PropsDepsMapping.ContainsPath(path) ? n.PropsDepsMapping[path] : Enumerable.Empty<DependencyPropertyKey>()));
            }

            return evaluators;
        }

        /// <summary>
        /// Выполняет обновление значений всех зависимых свойств у объекта <paramref name="dependencyObject"/>.
        /// </summary>
        /// <param name="dependencyObject">Объект для которого выполняется обновление.</param>
        private void RecalculateDependentPropertiesValues([NotNull] T dependencyObject)
        {
            GetEvaluatorsFor(dependencyObject)
                .ForEach(evaluator => evaluator(dependencyObject));
        }

        /// <summary>
        /// Выполняет обновление значений всех зависимый свойств у объекта <paramref name="dependencyObject"/>, которые зависят от пути <paramref name="path"/>.
        /// </summary>
        /// <param name="dependencyObject">Объект для которого выполняется обновление.</param>
        /// <param name="path">Путь, для которого выполняется обновление.</param>
        private void RecalculateDependentPropertiesValues([NotNull] T dependencyObject, [NotNull] ObjectPath.Path path)
        {
            GetEvaluatorsFor(dependencyObject, path)
                .ForEach(evaluator => evaluator(dependencyObject));
        }

        /// <summary>
        /// Разрешает все объявленные зависимости с ноды на нужные свойства и загружает закэширование обновлений.
        /// </summary>
        /// <param name="evaluators">Куда кэшировать.</param>
        /// <param name="node">Cтартовая нода.</param>
        /// <param name="dependentPropertiesAccessor">Аксессор для декларации свойств</param>
        private static void FillCache([NotNull] ICollection<Action<T>> evaluators, [NotNull] InheritanceTree.TypeNode node, [NotNull] Func<InheritanceTree.TypeNode, IEnumerable<DependencyPropertyKey>> dependentPropertiesAccessor)
        {
            // The set holds every relevant property from the nearest node up to the root. The
            // recursive overload then assigns each one to the lowest level that has it.
            FillCache(evaluators, node, new HashSet<DependencyPropertyKey>(node.WithAncestors.SelectMany(dependentPropertiesAccessor)));
        }

        /// <summary>
        /// Разрешает все объявленные зависимости с ноды на нужные свойства и загружает закэширование обновлений.
        /// </summary>
        /// <param name="evaluators">Куда добавить найденные значения.</param>
        /// <param name="node"><see cref="TypeNode"/>, который требуется обработать.</param>
        /// <param name="props">Объявленные для ноды зависимые свойства соответствующие типу этой ноды (являющиеся потомками ноды).</param>
        private static void FillCache([NotNull] ICollection<Action<T>> evaluators, [NotNull] InheritanceTree.TypeNode node, [NotNull] HashSet<DependencyPropertyKey> props)
        {
            // The recursion ends as soon as every property has found its level.
            if (props.Count == 0)
                return;

            // Only properties that have a mapping on this node are taken here; they are then
            // removed from the set. The nearest level that declares or overrides a property
            // supplies its evaluator, and the same property on higher levels is never used. For
            // example, if a property is overridden on Derived and declared on the root, the
            // evaluator stored is the Derived override, which reaches the root declaration through
            // its lazy base value.
            var nodeProps = props.Intersect(node.PropsDepsMapping.DependentProperties).ToList();

            foreach (var prop in nodeProps)
            {
                // A local copy of the loop variable for the closure. Under C# 4 a foreach variable
                // is shared by all iterations, so without the copy every lambda would use the last
                // property.
                var dpk = prop;
                evaluators.Add(dependencyObject => node.PropsDepsMapping[dpk].RecalculatePropertyValue(dpk, dependencyObject));
            }

            props.ExceptWith(nodeProps);
            
            // The walk goes up through Parent only while some properties are still unresolved.
            // Because of the check above, the root is reached only when needed. If a property is
            // missing from the whole chain, node.Parent of the root would be null here. The chain
            // is built from the same nodes, so every property in the set has an owner on some
            // level.
            if (props.Count > 0)
                FillCache(evaluators, node.Parent, props);
        }

        #endregion

        /// <summary>
        /// Возвращает обёртку трекера для типа-наследника <typeparamref name="TDerived"/>, создавая её при первом запросе.
        /// </summary>
        /// <typeparam name="TDerived">Тип наследника.</typeparam>
        /// <exception cref="System.InvalidOperationException">При совпадении <typeparamref name="TDerived"/> с типом T
        /// или при наличии уже зарегистрированных объектов типа <typeparamref name="TDerived"/> или его наследников.</exception>
        public IDependenciesTrackerInheritanceWrapper<TDerived> GetWrapperFor<TDerived>() where TDerived : T
        {
            // The root level is the tracker itself, so it has no wrapper.
            if (typeof(TDerived) == typeof(T))
                throw new InvalidOperationException(
                    string.Format("Type TDerived ({0}) must be inheritor of type T ({1}), not the same type", typeof(TDerived), typeof(T)));

            var node = tree.GetInheritorNodeFor<TDerived>();
            // An existing wrapper is returned without checks, so repeated requests give the same
            // wrapper even after objects are registered.
            if (node != null)
                return node.GetWrapper<TDerived>();

            // A new level cannot be inserted once instances of TDerived or its subclasses are
            // registered. Their nearest node and their full-registration state would change under
            // them.
            tree.VerifyCanAddNodeFor<TDerived>();
            InvalidateRecalculationCaches();

            // AddNode clears the nearest-node cache, and the recalculation caches were cleared
            // just above. Both depend on the shape of the tree.
            return tree.AddNode<TDerived>(new InheritanceWrapper<TDerived>(this)).GetWrapper<TDerived>();
        }

        #region InheritanceWrapper

        /// <summary>
        /// Предоставляет возможности класса <see cref="DependenciesTracker{T}"/> через возможность коррекции наследования.
        /// </summary>
        /// <typeparam name="TDerived">Тип наследника.</typeparam>
        private sealed class InheritanceWrapper<TDerived> : IDependenciesTrackerInheritanceWrapper<TDerived> where TDerived : T
        {
            /// <summary>
            /// Текущий узел наследования.
            /// </summary>
            private InheritanceTree.TypeNode Node
            {
                // The node is looked up on every access.
                get { return tracker.tree.GetInheritorNodeFor<TDerived>(); }
            }

            /// <summary>
            /// Предоставляет возможность коррекции наследования.
            /// </summary>
            internal InheritanceWrapper([NotNull] DependenciesTracker<T> tracker)
            {
                this.tracker = tracker;
            }

            /// <summary>
            /// Регистрирует <paramref name="dependencyObject"/> в трекере.
            /// В случае если ранее были объявлены все зависимости независимого автоматического вычисления зависимых свойств, регистрация применяется не сразу.
            /// Регистрация применяется если и только если все зависимости для данного объекта были полностью объявлены.
            /// Если состояние трекера таково, что зависимости не были объявлены для отдельных типов (но будут объявлены в дальнейшем), то 
            /// после полного объявления зависимостей все ранее произведённые регистрации <paramref name="dependencyObject"/> вступят в силу.
            /// </summary>
            /// <param name="dependencyObject">Регистрируемый объект</param>
            /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
            /// <exception cref="System.InvalidOperationException">При попытке регистрации уже зарегистрированного объекта.</exception>
            public void Register([NotNull] TDerived dependencyObject)
            {
                if (dependencyObject == null)
                    throw new ArgumentNullException("dependencyObject");

                // Only this level's node is checked. The same object can still be registered
                // separately through the tracker and other wrappers, which full registration
                // requires.
                if (Node.RegisteredObjects.Contains(dependencyObject))
                    throw new InvalidOperationException("Object already registered");

                // The argument is TDerived, so overload resolution picks the private generic
                // Register<TDerived>, and the object is recorded on the TDerived node, not on the
                // root.
                tracker.Register(dependencyObject);
            }

            /// <summary>
            /// Удаляет регистрацию <paramref name="dependencyObject"/> в трекере.
            /// </summary>
            /// <param name="dependencyObject">Объект для которого удаляется регистрация</param>
            /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
            /// <exception cref="System.InvalidOperationException">При попытке отмены регистрации незарегистрированного объекта.</exception>
            public void UnRegister([NotNull] TDerived dependencyObject)
            {
                if (dependencyObject == null)
                    throw new ArgumentNullException("dependencyObject");

                if (!Node.RegisteredObjects.Contains(dependencyObject))
                    throw new InvalidOperationException("Object not registered");

                tracker.UnRegister(dependencyObject);
            }

            /// <summary>
            /// Возвращает, является ли объект <paramref name="dependencyObject"/> зарегистрированным в трекере.
            /// </summary>
            /// <param name="dependencyObject">Объект, состояние регистрации которого необходимо определить.</param>
            /// <returns>True если объекта зарегистрирован, false в противном случае.</returns>
            /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
            public bool IsRegistered(TDerived dependencyObject)
            {
                if (dependencyObject == null)
                    throw new ArgumentNullException("dependencyObject");

                return Node.RegisteredObjects.Contains(dependencyObject);
            }

            /// <summary>
            /// Возвращает, был ли объект <paramref name="dependencyObject"/> полностью зарегистрирован в трекере.
            /// Полная регистрация происходит в случае полной регистрации для объекта и объявления зависимостей для всей иерархии.
            /// Полная регистрация является необходимым и достаточным условием для обработки зависимостей объекта (иными словами для обработки объекта).
            /// </summary>
            /// <param name="dependencyObject">Объект, состояние полной регистрации которого необходимо определить.</param>
            /// <returns>True если объекта полностью зарегистрирован, false в противном случае.</returns>
            /// <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
            public bool IsCompletelyRegistered(TDerived dependencyObject)
            {
                return tracker.IsCompletelyRegistered(dependencyObject);
            }

            /// <summary>
            /// Возвращает, находится ли объект <paramref name="dependencyObject"/> в состоянии отслеживания ассоциированных с ним зависимостей (находится ли объект под трекингом).
            /// Выполняет обработку зависимостей только для объектов под трекингом.
            /// Объект находится под трекингом если и только если
            ///     1) он полностью зарегистрирован
            ///     2) он не объявлен как временно неотслеживаемый.
            /// </summary>
            /// <param name="dependencyObject">Объект, состояние отслеживания за которым необходимо определить.</param>
            /// <returns>True если объект находится под трекингом, false в противном случае.</returns>
            ///  <exception cref="ArgumentNullException">При <paramref name="dependencyObject"/> равном null.</exception>
            public bool IsTracking(TDerived dependencyObject)
            {
                return tracker.IsTracking(dependencyObject);
            }

            /// <summary>
            /// Удобный вызов, позволяет приостановить и в последствии продолжить отслеживание зависимостей объекта <paramref name="obj"/> используя конструкцию using.
            /// Можно записать так:
            /// <example>
            ///     using(tracker.WithoutTrackingOf(obj)) {...}
            /// </example>
            /// </summary>
            public IDisposable WithoutTrackingOf(TDerived obj)
            {
                if (obj == null)
                    throw new ArgumentNullException("obj");
                return new WithoutTrackingOfHelper<TDerived>(tracker, obj);
            }

            /// <summary>
            /// Проверяет, приостановлен ли (не отслеживается) объект <paramref name="dependencyObject"/>.
            /// </summary>
            /// <param name="dependencyObject">Объект для которого выполняется проверка.</param>
            public bool IsPaused(TDerived dependencyObject)
            {
                return tracker.IsPaused(dependencyObject);
            }

            /// <summary>
            /// Добавляет объявление зависимости (декларация)  зависимого свойства <paramref name="dependentProperty"/> от базового свойства <paramref name="dependentProperty"/>.
            /// Для существования зависимости означает, что значение свойства <paramref name="dependentProperty"/> зависит от значения свойства <paramref name="dependentProperty"/>
            /// и что оно должно быть автоматически обновлено в случаи изменения значения базового свойства или одного из свойств по пути <paramref name="path"/> или <paramref name="paths"/> относительно этого объекта.
            /// Использование методов добавления зависимости, препятствует установке значения в зависимое свойство.
            /// </summary>
            /// <param name="dependentProperty">Зависимое свойство. Его значение будет обновляться при изменении базового свойства или на пути к нему 
            /// <paramref name="path"/> или <paramref name="paths"/> относительно любого отслеживаемого объекта данного класса.
            /// Тип значений данного свойства должен соответствовать возвращаемому типу функции <paramref name="evaluator"/>.</param>
            /// <param name="evaluator">Функция, которая вычисляет значения зависимого свойства от объекта.
            /// Функция вычисления зависимости будет вызвана в случае изменения значения базового свойства или в 
            /// случае изменения значения больше чем одного объекта на пути <paramref name="path"/> или <paramref name="paths"/> относительно любого отслеживаемого объекта данного класса.
            /// Тип значений данного свойства должен соответствовать возвращаемому типу функции <paramref name="dependentProperty"/>.</param>
            /// <param name="path">Краткий путь от отслеживаемого объекта к изменяемому свойству. 
            /// Должен содержать только ссылки на объекты. (к примеру, Node.Parent)
            /// На значения соответствующих объектов по данному пути будет подписка на событие изменения этого значения.
            /// В случае изменения для объекта по данному пути, все объекты, на которых зависимо их свойство будут автоматически пересчитаны 
            /// (их свойство получит актуальное значение согласно <paramref name="evaluator"/>).</param>
            /// <param name="paths">Пути от отслеживаемого объекта к изменяемому свойству. 
            /// Должны содержать только ссылки на объекты. (к примеру, Node.Parent)
            /// На значения соответствующих объектов по данному пути будет подписка на событие изменения этого значения.
            /// В случае изменения для объекта по одному из данных путей, все объекты, на которых зависимо их свойство будут автоматически пересчитаны 
            /// (их свойство получит актуальное значение согласно <paramref name="evaluator"/>).</param>
            /// <typeparam name="TProp">Тип зависимого свойства. Должен соответствовать типу результата функции <paramref name="evaluator"/>.</typeparam>
            /// <returns>Ссылка на объект <c>this</c>, который позволяет выстраивать элегантные наборы вызовов <c>AddDependency</c></returns>
            /// <exception cref="ArgumentNullException">При <paramref name="dependentProperty"/>, 
            /// <paramref name="evaluator"/>, <paramref name="path"/> или <paramref name="paths"/> равном null.</exception>
            public IDependenciesTrackerInheritanceWrapper<TDerived> AddDependency<TProp>(
                [NotNull] DependencyPropertyKey dependentProperty,
                [NotNull] Func<TDerived, TProp> evaluator, [NotNull] ObjectPath.Path path, [NotNull] params ObjectPath.Path[] paths)
            {
                // Func<TDerived, TProp> cannot convert to Func<T, TProp>, so this binds to the
                // private AddDependency<TDerived, TProp>, and the declaration is stored on this
                // wrapper's node.
                tracker.AddDependency(dependentProperty, evaluator, path, paths);
                return this;
            }

            /// <summary>
            /// Выполняет переопределение зависимости зависимого свойства <paramref name="dependentProperty"/> вычислителем <paramref name="evaluator"/> на уровне иерархии типа <typeparamref name="TDerived"/>.
            /// Зависимость может быть переопределена, если и только если для данного свойства (для одного и того же уровня иерархии и все уровни до базового класса) не была объявлена зависимость через метод <see cref="AddDependency"/>.
            /// </summary>
            /// <typeparam name="TProp">Тип переопределяемого свойства.</typeparam>
            /// <param name="dependentProperty">Зависимое свойство.</param>
            /// <param name="evaluator">Вычислитель переопределения зависимости.</param>
            /// <param name="additionalPaths">Дополнительные пути.</param>
            /// <exception cref="ArgumentNullException">При <paramref name="dependentProperty"/>, 
            /// <paramref name="evaluator"/> или <paramref name="additionalPaths"/> равном null.</exception>
            /// <exception cref="ArgumentException">При не совпадении типа значения возвращаемого <paramref name="evaluator"/> 
            /// и типа <typeparamref name="TProp"/> переопределяемого свойства <paramref name="dependentProperty"/></exception>
            public IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TProp>(
                [NotNull] DependencyPropertyKey dependentProperty, [NotNull] Func<TDerived, Func<TProp>, TProp> evaluator, [NotNull] params ObjectPath.Path[] additionalPaths)
            {
                if (dependentProperty == null)
                    throw new ArgumentNullException("dependentProperty");

                if (evaluator == null)
                    throw new ArgumentNullException("evaluator");

                if (additionalPaths == null)
                    throw new ArgumentNullException("additionalPaths");

                // The override type must equal the property type exactly. AddDependency accepts
                // any assignable type, but here the base value delegate is cast to TProp.
                if (typeof(TProp) != dependentProperty.DependencyProperty.PropertyType)
                    throw new ArgumentException(
                        string.Format(
                            "Type of evaluator ('{0}') is not the same as the type of dependent property ('{1}').",
                            typeof(TProp),
                            dependentProperty.DependencyProperty.PropertyType), "evaluator");

                tracker.tree.VerifyCanOverrideDependency<TDerived>(dependentProperty);
                tracker.InvalidateRecalculationCaches();

                // With no additional paths, the override adds no path. It is recalculated through
                // the paths of the levels above and on a full recalculation.
                var path =
                    additionalPaths.Length == 0
                        ? null
                        : (additionalPaths.Length == 1 ? additionalPaths[0] : additionalPaths.Merge());

                // The node passed to the evaluator is the one it is stored on. GetBaseEvaluator
                // starts its search from that node's ancestors.
                Node.PropsDepsMapping.Add(dependentProperty, path,
                    // важно понимать, что за каждый override отвечает только один (это разные объекты-обертки, созданные в гетях) Node => отсюда вывод - отконфигурация template method pattern для каждого Node...
                    new DependentPropertyEvaluator((obj, baseValueLazy) => evaluator((TDerived)obj, () => (TProp)baseValueLazy()), Node));

                return this;
            }

            /// <summary>
            /// Трекер к которому принадлежит этот объект.
            /// </summary>
            private readonly DependenciesTracker<T> tracker;
        }
        #endregion

        /// <summary>
        /// Представляет дерево наследования для корректности добавления зависимостей в DependenciesTracker.
        /// </summary>
        private readonly InheritanceTree tree = new InheritanceTree();

        /// <summary>
        /// Набор полностью зарегистрированных объектов.
        /// </summary>
        private readonly HashSet<T> completelyRegisteredObjects = new HashSet<T>();

        /// <summary>
        /// Набор зарегистрированных, но не отслеживаемых объектов.
        /// </summary>
        private readonly CountingHashSet<T> pausedObjects = new CountingHashSet<T>();

        /// <summary>
        /// Кэширование для нахождения всех функций существующих для пути от объекта.
        /// </summary>
        private readonly Dictionary<Type, ListMultiDictionary<ObjectPath.Path, Action<T>>> evaluatorsByPathCache = new Dictionary<Type, ListMultiDictionary<ObjectPath.Path, Action<T>>>();

        /// <summary>
        /// Кэширование для нахождения всех функций существующих для декларации зависимостей.
        /// </summary>
        private readonly ListMultiDictionary<Type, Action<T>> allTypeEvaluatorsCache = new ListMultiDictionary<Type, Action<T>>();
    }
}
