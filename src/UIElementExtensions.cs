/*
 * Fades opacity with a DoubleAnimation, either on one element or on several found by name under a
 * parent; the named overload feeds every fade's completion into one shared counter so the caller's
 * callback runs once.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

public static class UIElementExtensions
{
    public static void Fade(this FrameworkElement element, double targetOpacity, double duration = 0.3, Action onComplete = null)
    {
        // No From is set, so the fade starts at the element's current opacity; duration is in
        // seconds.
        var animation = new DoubleAnimation
        {
            To = targetOpacity,
            Duration = TimeSpan.FromSeconds(duration)
        };

        if (onComplete != null)
        {
            animation.Completed += (s, e) => onComplete();
        }

        element.BeginAnimation(UIElement.OpacityProperty, animation);
    }

    public static void Fade(this FrameworkElement parent, string[] elementNames, double targetOpacity, double duration = 0.3, Action onComplete = null)
    {
        int completedCount = 0;
        // The callback runs when the completion count equals the number of names, e.g. three names
        // need three finished fades.
        Action checkCompletion = () =>
        {
            completedCount++;
            if (completedCount == elementNames.Length && onComplete != null)
            {
                onComplete();
            }
        };

        foreach (var name in elementNames)
        {
            FrameworkElement element = FindElementByName(parent, name);
            if (element != null)
            {
                element.Fade(targetOpacity, duration, checkCompletion);
            }
        }
    }

    /// <summary>
    /// Searches depth-first and returns the first match; the parent itself isn't compared, and
    /// children that aren't FrameworkElements are skipped along with their subtrees.
    /// </summary>
    private static FrameworkElement FindElementByName(DependencyObject parent, string name)
    {
        int childCount = VisualTreeHelper.GetChildrenCount(parent);
        for (int i = 0; i < childCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
            if (child == null)
            {
                continue;
            }
            if (child.Name == name)
            {
                return child;
            }
            var foundChild = FindElementByName(child, name);
            if (foundChild != null)
            {
                return foundChild;
            }
        }
        return null;
    }
}
