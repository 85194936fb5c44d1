/*
 * Seeds each new Random from one shared generator, so rapid calls differ.
 */
using System;

namespace lorrivik
{
	// Member Visibility.Internal
	internal class RandomSource
	{
	   private static Random rndGenerator = new Random();

	   public static Random NewRandom() {
	      return new Random(rndGenerator.Next());
	   }
	}
}
