using Reminis.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Reminis.Controller
{
    /// <summary>
    /// Třída pro správu chování obrázků na canvasu
    /// </summary>
    internal class ImagePositionHandler
    {
        /// <summary>
        /// Vytahuje z daného seznamu obrázků jejich pozice a vrací je jako IEnumerable.
        /// </summary>
        /// <param name="images">Seznam obrázků, jejichž pozice mají být získány.</param>
        /// <returns>Výčet pozic obrázků.</returns>
        public IEnumerable<Point> GetOriginalPositions(List<Image> images)
        {
            // This is lazy (yield). Positions are read when the sequence is enumerated, not when
            // the method is called, so the caller should materialize them before animating.
            foreach (var img in images)
            {
                var posX = Canvas.GetLeft(img);
                var posY = Canvas.GetTop(img);

                Point point = new(posX, posY);

                yield return point;
            }
        }

        /// <summary>
        /// Slouží pro provedení animace pohybu obrázků na obrazovce.
        /// </summary>
        /// <param name="originalPositions">Výčet původních pozic.</param>
        /// <param name="images">Odkaz na list obrázků.</param>
        public void ShuffleImagePositions(Point[] originalPositions, ref List<Image> images)
        {
            var random = new Random();
            // Sorting by random keys gives a random permutation of the same positions, so every
            // slot stays filled once. originalPositions must have at least images.Count items, or
            // the indexing below throws.
            var randomOrderedPositions = originalPositions.OrderBy(_ => random.Next()).ToList();

            for (int i = 0; i < images.Count; i++)
            {
                var point = randomOrderedPositions[i];
                var targetX = point.X;
                var targetY = point.Y;

                DoubleAnimation shuffleXAnimation = new DoubleAnimation
                {
                    To = targetX,
                    Duration = TimeSpan.FromMilliseconds(800),
                    AutoReverse = false
                };

                DoubleAnimation shuffleYAnimation = new DoubleAnimation
                {
                    To = targetY,
                    Duration = TimeSpan.FromMilliseconds(800),
                    AutoReverse = false
                };

                // An animation without a FillBehavior change holds its final value, so after 800
                // ms Canvas.Left and Top read back the shuffled position even though the base
                // value is unchanged.
                images[i].BeginAnimation(Canvas.LeftProperty, shuffleXAnimation);
                images[i].BeginAnimation(Canvas.TopProperty, shuffleYAnimation);
            }
        }
    }
}
