using System;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework.Common.ObjectPaths;

namespace Brarovo.Framework.Common.DependencyTracking
{
    /// <summary>
    /// Tracks computed dependency properties of a derived type, letting derived classes add to or
    /// override evaluations declared by the base.
    /// </summary>
    public interface IDependenciesTrackerInheritanceWrapper<TDerived>
        where TDerived : DependencyObject
    {
        void Register([NotNull] TDerived dependencyObject);

        void UnRegister([NotNull] TDerived dependencyObject);

        bool IsRegistered([NotNull] TDerived dependencyObject);

        /// <summary>
        /// Differs from IsRegistered in that the whole registration must be complete, not just
        /// started.
        /// </summary>
        bool IsCompletelyRegistered([NotNull] TDerived dependencyObject);

        /// <summary>
        /// Проверяет, активно ли отслеживаются зависимости.
        /// </summary>
        /// <param name="dependencyObject">source</param>
        bool IsTracking([NotNull] TDerived dependencyObject);

        /// <summary>
        /// Проверяет, приостановлено ли отслеживание зависимостей.
        /// </summary>
        /// <param name="dependencyObject">исходные данные</param>
        bool IsPaused([NotNull] TDerived dependencyObject);

        /// <summary>
        /// При вызове метода возвращает IDisposable, освобождение которого
        /// приостановит отслеживание зависимостей исходных данных.
        /// </summary>
        /// <param name="obj">исходные данные</param>
        IDisposable WithoutTrackingOf([NotNull] TDerived obj);

        /// <summary>
        /// Добавляет зависимость в слежение.
        /// </summary>
        /// <typeparam name="TProp">Тип отслеживаемой зависимости</typeparam>
        /// <param name="dependentProperty">DependencyPropertyKey данной зависимости</param>
        /// <param name="evaluator">Метод получения значения зависимости</param>
        /// <param name="path">Первая часть цепочки зависимостей</param>
        /// <param name="paths">Последующие цепочки зависимостей при использовании свойств-коллекций</param>
        IDependenciesTrackerInheritanceWrapper<TDerived> AddDependency<TProp>(
            [NotNull] DependencyPropertyKey dependentProperty,
            [NotNull] Func<TDerived, TProp> evaluator,
            [NotNull] ObjectPath.Path path,
            [NotNull] params ObjectPath.Path[] paths);

        /// <summary>
        /// Переопределяет метод получения значения зависимости.
        /// </summary>
        /// <typeparam name="TProp">Тип данных зависимости</typeparam>
        /// <param name="dependentProperty">DependencyPropertyKey данной зависимости</param>
        /// <param name="evaluator">Новый метод получения значения зависимости</param>
        IDependenciesTrackerInheritanceWrapper<TDerived> OverrideDependency<TProp>(
            [NotNull] DependencyPropertyKey dependentProperty,
            [NotNull] Func<TDerived, Func<TProp>, TProp> evaluator,
            [NotNull] params ObjectPath.Path[] additionalPaths);
    }
}
