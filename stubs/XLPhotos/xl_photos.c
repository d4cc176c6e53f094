/* Stand-in for the phone's native photo picker plugin (the "xl_photos" library that XLPhotos calls).
   There is no photo library here: the picker picks one blank picture at once and answers as the
   plugin does, with its JSON list of photos (the picture's bytes in base64 under "origin", here the
   PNG signature alone) and the result code 0, Success. */

typedef void (*xl_photo_callback)(const char *photos, int result);

void showPhotoPicker(xl_photo_callback callback, int maxSelectedCount, int gifEnable, int cropWidth, int cropHeight)
{
    callback("[{\"origin\":\"iVBORw0KGgo=\"}]", 0);
}
