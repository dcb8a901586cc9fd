/*
 * Crops tall images for Glide. Transform either passes the decoded bitmap through or copies out
 * its upper region. The Id string, built once from the runtime type name, feeds both the disk
 * cache key and equality.
 */
using System;
using System.Linq;
using System.Text;
using Android.Graphics;
using Bumptech.Glide.Load.Engine.BitmapRecycle;
using Bumptech.Glide.Load.Resource.Bitmap;
using Java.Security;

namespace TellaRa.Droid.Views.AulaImageAbbreviation
{
    /// <summary>
    /// Represents a transformation that crops portrait bitmaps to a square taken from the top of the image.
    /// Bitmaps with an aspect ratio of at least 0.9 are returned unchanged.
    /// </summary>
    public class FaceCenteredCropBitmapTransformation : BitmapTransformation
    {
        private readonly string Id;
        public FaceCenteredCropBitmapTransformation()
        {
            // Uses the runtime type, so a subclass gets its own Id and cache key.
            Id = GetType().FullName;
        }

        protected override Bitmap Transform(IBitmapPool pool, Bitmap toTransform, int outWidth, int outHeight)
        {
            var aspectRatio = (float)toTransform.Width / toTransform.Height;

            // A 360x400 bitmap has a ratio of exactly 0.9 and is returned as the same object. A
            // 300x400 bitmap has a ratio of 0.75 and is cropped.
            if (aspectRatio >= 0.9) return toTransform;

            // Height times width over height gives roughly the width. For 300x400 this is
            // round(400 * 0.75) = 300, a 300x300 region from the top-left corner.
            var height = (int)Math.Round(toTransform.Height * aspectRatio);

            return Bitmap.CreateBitmap(toTransform, 0, 0, toTransform.Width, height);
        }

        public override void UpdateDiskCacheKey(MessageDigest messageDigest)
        {
            messageDigest.Update(Encoding.UTF8.GetBytes(Id));
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (this == obj) return true;

            // The type check comes first, so the cast that follows cannot fail.
            return obj.GetType() == GetType() && Equals((FaceCenteredCropBitmapTransformation)obj);
        }

        private bool Equals(FaceCenteredCropBitmapTransformation other)
        {
            return Id == other.Id;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(base.GetHashCode(), Id);
        }
    }
}
