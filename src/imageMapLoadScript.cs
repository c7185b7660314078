/*
 * Builds a terrain height and colour lookup from two images, loaded by Load from file paths and
 * map settings. Load reads the settings, clamps offsets and sizes to each image, and precomputes a
 * height for every pixel. Height and Texture map a global x/z position into the chosen pixel
 * region, wrapping it or returning defaults when it falls outside. Heights are smoothed between
 * neighbouring pixels.
 */
using UnityEngine;

public class imageMapLoadScript : MonoBehaviour {

	public Color defColor;
	public Color defColorNoImage;
	public bool repeat;
	public bool hasScale;
	public int scaleColumn;
	public float pixelSize;
	public float maxHeight;
	public int offsetx;
	public int offsety;
	public int imageMaxWidth;
	public int imageMaxHeight;
	public bool invertHeight;

	public Texture2D height;
	public Texture2D color;

	public bool loadedHeight;
	public bool loadedColor;

	public Vector2 halfMapSize;
	public Vector2 mapOffsetHeight;
	public Vector2Int offsetHeight;
	public Vector2Int sizeHeight;

	public Vector2 mapOffsetColor;
	public Vector2Int offsetColor;
	public Vector2Int sizeColor;

	public float[] heights;
	public double defHeight;

	public void Load(string _pathHeight,string _pathColor, gamemodesettingsscript.mapClass _mapc){
		// The map settings encode switches as integers where 2 means on.
		repeat=_mapc.imageMapRepeat==2?true:false;
		hasScale=_mapc.imageMapHasScale==2?true:false;
		scaleColumn=_mapc.imageMapScaleColumn;
		pixelSize=_mapc.imageMapPixelSize;
		maxHeight=_mapc.imageMapTerrainHeight;
		offsetx=_mapc.imageMapXOffset;
		offsety=_mapc.imageMapYOffset;
		imageMaxWidth=_mapc.imageMapWidth-1;
		imageMaxHeight=_mapc.imageMapHeight-1;
		invertHeight=_mapc.imageMapInvertHeight==2?true:false;

		// This height is returned outside the map or when there is no image; with inversion on, it
		// equals the inverted level of a black pixel.
		defHeight=invertHeight?maxHeight:0;

		if(offsetx<0){
			offsetx=0;
		}
		if(offsety<0){
			offsety=0;
		}
		if(imageMaxWidth<1){
			imageMaxWidth=1;
		}
		if(imageMaxHeight<1){
			imageMaxHeight=1;
		}

		loadedHeight=false;
		loadedColor=false;

		height = new Texture2D(2,2);
		color = new Texture2D(2,2);
		height.filterMode=FilterMode.Point;
		color.filterMode=FilterMode.Point;

		if(pathscript.LoadImage(_pathHeight, out height)){
			loadedHeight=true;
		}
		if(pathscript.LoadImage(_pathColor, out color)){
			loadedColor=true;
		}

		if(loadedHeight){
			// Offsets stop two pixels before the edge so at least a 2-pixel region remains, and
			// the region size is cut to what fits after the offset.
			offsetHeight.x=Mathf.Min(offsetx, height.width-2);
			offsetHeight.y=Mathf.Min(offsety, height.height-2);
			if(offsetHeight.x<0){
				offsetHeight.x=0;
			}
			if(offsetHeight.y<0){
				offsetHeight.y=0;
			}

			sizeHeight.x=Mathf.Min(imageMaxWidth, height.width-1-offsetHeight.x);
			sizeHeight.y=Mathf.Min(imageMaxHeight, height.height-1-offsetHeight.y);
			// The region maps onto -halfMapSize..+halfMapSize in world units; e.g. 100 pixels with
			// pixelSize 2 give halfMapSize 200, a 400-unit span at 4 units per pixel.
			halfMapSize.x=sizeHeight.x * pixelSize;
			halfMapSize.y=sizeHeight.y * pixelSize;

			heights=new float[height.width*height.height];

			if(hasScale){
				for(int y=0;y<height.height;y++){
					for(int x=0;x<height.width;x++){
						if(x!=scaleColumn){
							Color p=height.GetPixel(x,y);
							int lowestY=-1;
							float lowestDist=float.MaxValue;
							// Each pixel's colour is matched to the nearest colour, by RGB
							// distance, in the scale column.
							for(int yy=0;yy<height.height;yy++){
								Color scalePoint=height.GetPixel(scaleColumn,yy);
								float d=Vector3.Distance(new Vector3(p.r,p.g,p.b), new Vector3(scalePoint.r, scalePoint.g, scalePoint.b));
								if(d<lowestDist){
									lowestDist=d;
									lowestY=yy;
								}
							}


							// The row index maps linearly from full height at row 0 to zero at the
							// row count: with 256 rows, a match at row 64 gives 0.75 × maxHeight.
							// Pixels in the scale column itself keep height 0.
							heights[x+(y*height.width)]=Mathf.InverseLerp(height.height,0,lowestY) * maxHeight;
						}
					}
				}
			}else{
				for(int y=0;y<height.height;y++){
					for(int x=0;x<height.width;x++){
						heights[x+(y*height.width)]=height.GetPixel(x,y).grayscale * maxHeight;
					}
				}
			}
			if(invertHeight){
				for(int i=0;i<heights.Length;i++){
					heights[i]=maxHeight-heights[i];
				}
			}
		}
		if(loadedColor){
			offsetColor.x=Mathf.Min(offsetx, color.width-2);
			offsetColor.y=Mathf.Min(offsety, color.height-2);
			if(offsetColor.x<0){
				offsetColor.x=0;
			}
			if(offsetColor.y<0){
				offsetColor.y=0;
			}
			sizeColor.x=Mathf.Min(imageMaxWidth, color.width-1-offsetColor.x);
			sizeColor.y=Mathf.Min(imageMaxHeight, color.height-1-offsetColor.y);
			if(!loadedHeight){
				halfMapSize.x=sizeColor.x * pixelSize;
				halfMapSize.y=sizeColor.y * pixelSize;
			}
		}

	}

	public Vector2Int Vector3dToVector2Int(Vector3d _gpos, Vector2Int _offset, Vector2Int _size, Vector2 _halfMapSize){
		// Maps global x onto the pixel columns and global z onto the rows of the given region,
		// truncating to whole pixels.
		return new Vector2Int ((int)Mathf.Lerp(_offset.x, _offset.x + _size.x, Mathf.InverseLerp(-_halfMapSize.x, _halfMapSize.x, (float)_gpos.x)), (int)Mathf.Lerp(_offset.y, _offset.y + _size.y, Mathf.InverseLerp(-_halfMapSize.y, _halfMapSize.y, (float)_gpos.z)));
	}

	public double SmoothHeight(Vector3d _gpos, Vector2Int _offset, Vector2Int _size, Vector2 _halfMapSize){
		float x=Mathf.Lerp(_offset.x, _offset.x+_size.x, Mathf.InverseLerp(-_halfMapSize.x, _halfMapSize.x, (float)_gpos.x));
		float y=Mathf.Lerp(_offset.y, _offset.y+_size.y, Mathf.InverseLerp(-_halfMapSize.y, _halfMapSize.y, (float)_gpos.z));

		int four_c_1_x=(int)x;
		int four_c_1_y=(int)y;

		float diff_four_c_1_x=x-four_c_1_x;
		float diff_four_c_1_y=y-four_c_1_y;

		// Picks the neighbour pixel on the side the fractional part leans toward, weighted by the
		// distance from the pixel centre: x = 10.8 gives base 10, neighbour 11 and weight 0.3.
		int four_target_x=four_c_1_x+(diff_four_c_1_x<0.5f?-1:(diff_four_c_1_x>0.5f?1:0));
		int four_target_y=four_c_1_y+(diff_four_c_1_y<0.5f?-1:(diff_four_c_1_y>0.5f?1:0));

		if(four_target_x<0){
			four_target_x=0;
		}
		if(four_target_y<0){
			four_target_y=0;
		}

		// Neighbour indices are clamped at 0 and wrapped by the texture size, so they stay within
		// the texture.
		four_target_x%=height.width;
		four_target_y%=height.height;

		diff_four_c_1_x=Mathf.Abs(diff_four_c_1_x-0.5f);
		diff_four_c_1_y=Mathf.Abs(diff_four_c_1_y-0.5f);

		// Blends the base pixel with the x neighbour, then blends that result with the y
		// neighbour.
		return Mathf.Lerp(Mathf.Lerp(heights[four_c_1_x + (four_c_1_y * height.width)], heights[four_target_x + (four_c_1_y * height.width)], diff_four_c_1_x), heights[four_c_1_x + (four_target_y * height.width)], diff_four_c_1_y);
	}

	public Color Texture(Vector3d _gpos){
		if(loadedColor){
			if(repeat){
				// With repeat on, the position is shifted by whole map widths until it lies inside
				// the map; otherwise any position outside returns the default colour.
				while(_gpos.x<-halfMapSize.x){
					_gpos.x+=halfMapSize.x*2;
				}
				while(_gpos.x>halfMapSize.x){
					_gpos.x-=halfMapSize.x*2;
				}
				while(_gpos.z<-halfMapSize.y){
					_gpos.z+=halfMapSize.y*2;
				}
				while(_gpos.z>halfMapSize.y){
					_gpos.z-=halfMapSize.y*2;
				}
			}else{
				if(_gpos.x<-halfMapSize.x||_gpos.x>halfMapSize.x||_gpos.z<-halfMapSize.y||_gpos.z>halfMapSize.y){
					return defColor;
				}
			}
			Vector2Int offsetSizePos=Vector3dToVector2Int(_gpos,offsetColor,sizeColor,halfMapSize);

			// The colour is the nearest pixel, without smoothing.
			return color.GetPixel(offsetSizePos.x,offsetSizePos.y);
		}else{
			return defColorNoImage;
		}
	}
	public double Height(Vector3d _gpos){
		if(loadedHeight){
			if(repeat){
				while(_gpos.x<-halfMapSize.x){
					_gpos.x+=halfMapSize.x*2;
				}
				while(_gpos.x>halfMapSize.x){
					_gpos.x-=halfMapSize.x*2;
				}
				while(_gpos.z<-halfMapSize.y){
					_gpos.z+=halfMapSize.y*2;
				}
				while(_gpos.z>halfMapSize.y){
					_gpos.z-=halfMapSize.y*2;
				}
			}else{
				if(_gpos.x<-halfMapSize.x||_gpos.x>halfMapSize.x||_gpos.z<-halfMapSize.y||_gpos.z>halfMapSize.y){
					return defHeight;
				}
			}
			// Uses the same wrapping as Texture, applied to the height region.
			return SmoothHeight(_gpos,offsetHeight,sizeHeight,halfMapSize);
		}else{
			return defHeight;
		}
	}
}
