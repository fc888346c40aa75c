using System;
using System.IO;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.Graphics;

using mUtils;

namespace fenmevan
{
    public class MahBoard : CGameEngine
    {
        int[][] layout;
        int rows;
        int cols;
        Mahs tiles;
        OrdRelativeLayout main;

        // Так классика
        int[][] classiclayout = new int[][] {
            new int[]{0,2,0},new int[]{0,4,0},new int[]{0,6,0},new int[]{0,8,0},new int[]{0,10,0},new int[]{0,12,0},new int[]{0,14,0},new int[]{0,16,0},new int[]{0,18,0},new int[]{0,20,0},
            new int[]{0,22,0},new int[]{0,24,0},new int[]{2,6,0},new int[]{2,8,0},new int[]{2,10,0},new int[]{2,12,0},new int[]{2,14,0},new int[]{2,16,0},new int[]{2,18,0},new int[]{2,20,0},
            new int[]{4,4,0},new int[]{4,6,0},new int[]{4,8,0},new int[]{4,10,0},new int[]{4,12,0},new int[]{4,14,0},new int[]{4,16,0},new int[]{4,18,0},new int[]{4,20,0},new int[]{4,22,0},
            new int[]{6,2,0},new int[]{6,4,0},new int[]{6,6,0},new int[]{6,8,0},new int[]{6,10,0},new int[]{6,12,0},new int[]{6,14,0},new int[]{6,16,0},new int[]{6,18,0},new int[]{6,20,0},
            new int[]{6,22,0},new int[]{6,24,0},new int[]{7,0,0},new int[]{7,26,0},new int[]{7,28,0},new int[]{8,2,0},new int[]{8,4,0},new int[]{8,6,0},new int[]{8,8,0},new int[]{8,10,0},
            new int[]{8,12,0},new int[]{8,14,0},new int[]{8,16,0},new int[]{8,18,0},new int[]{8,20,0},new int[]{8,22,0},new int[]{8,24,0},new int[]{10,4,0},new int[]{10,6,0},new int[]{10,8,0},
            new int[]{10,10,0},new int[]{10,12,0},new int[]{10,14,0},new int[]{10,16,0},new int[]{10,18,0},new int[]{10,20,0},new int[]{10,22,0},new int[]{12,6,0},new int[]{12,8,0},new int[]{12,10,0},
            new int[]{12,12,0},new int[]{12,14,0},new int[]{12,16,0},new int[]{12,18,0},new int[]{12,20,0},new int[]{14,2,0},new int[]{14,4,0},new int[]{14,6,0},new int[]{14,8,0},new int[]{14,10,0},
            new int[]{14,12,0},new int[]{14,14,0},new int[]{14,16,0},new int[]{14,18,0},new int[]{14,20,0},new int[]{14,22,0},new int[]{14,24,0},new int[]{2,8,1},new int[]{2,10,1},new int[]{2,12,1},
            new int[]{2,14,1},new int[]{2,16,1},new int[]{2,18,1},new int[]{4,8,1},new int[]{4,10,1},new int[]{4,12,1},new int[]{4,14,1},new int[]{4,16,1},new int[]{4,18,1},new int[]{6,8,1},
            new int[]{6,10,1},new int[]{6,12,1},new int[]{6,14,1},new int[]{6,16,1},new int[]{6,18,1},new int[]{8,8,1},new int[]{8,10,1},new int[]{8,12,1},new int[]{8,14,1},new int[]{8,16,1},
            new int[]{8,18,1},new int[]{10,8,1},new int[]{10,10,1},new int[]{10,12,1},new int[]{10,14,1},new int[]{10,16,1},new int[]{10,18,1},new int[]{12,8,1},new int[]{12,10,1},new int[]{12,12,1},
            new int[]{12,14,1},new int[]{12,16,1},new int[]{12,18,1},new int[]{4,10,2},new int[]{4,12,2},new int[]{4,14,2},new int[]{4,16,2},new int[]{6,10,2},new int[]{6,12,2},new int[]{6,14,2},
            new int[]{6,16,2},new int[]{8,10,2},new int[]{8,12,2},new int[]{8,14,2},new int[]{8,16,2},new int[]{10,10,2},new int[]{10,12,2},new int[]{10,14,2},new int[]{10,16,2},new int[]{6,12,3},
            new int[]{6,14,3},new int[]{8,12,3},new int[]{8,14,3},new int[]{7,13,4},
        };
        int[][] p2 = new int[][] {
            new int[]{1,6,0},new int[]{1,20,0},new int[]{3,5,0},new int[]{3,7,0},new int[]{3,13,0},new int[]{3,19,0},new int[]{3,21,0},new int[]{5,4,0},new int[]{5,6,0},new int[]{5,8,0},
            new int[]{5,12,0},new int[]{5,14,0},new int[]{5,18,0},new int[]{5,20,0},new int[]{5,22,0},new int[]{7,4,0},new int[]{7,6,0},new int[]{7,8,0},new int[]{7,10,0},new int[]{7,12,0},
            new int[]{7,14,0},new int[]{7,16,0},new int[]{7,18,0},new int[]{7,20,0},new int[]{7,22,0},new int[]{8,2,0},new int[]{8,24,0},new int[]{9,4,0},new int[]{9,6,0},new int[]{9,8,0},
            new int[]{9,10,0},new int[]{9,12,0},new int[]{9,14,0},new int[]{9,16,0},new int[]{9,18,0},new int[]{9,20,0},new int[]{9,22,0},new int[]{10,2,0},new int[]{10,24,0},new int[]{11,4,0},
            new int[]{11,6,0},new int[]{11,8,0},new int[]{11,10,0},new int[]{11,12,0},new int[]{11,14,0},new int[]{11,16,0},new int[]{11,18,0},new int[]{11,20,0},new int[]{11,22,0},new int[]{13,4,0},
            new int[]{13,6,0},new int[]{13,8,0},new int[]{13,12,0},new int[]{13,14,0},new int[]{13,18,0},new int[]{13,20,0},new int[]{13,22,0},new int[]{15,5,0},new int[]{15,7,0},new int[]{15,13,0},
            new int[]{15,19,0},new int[]{15,21,0},new int[]{17,6,0},new int[]{17,20,0},new int[]{3,6,1},new int[]{3,20,1},new int[]{4,13,1},new int[]{5,5,1},new int[]{5,7,1},new int[]{5,19,1},
            new int[]{5,21,1},new int[]{6,12,1},new int[]{6,14,1},new int[]{7,4,1},new int[]{7,6,1},new int[]{7,8,1},new int[]{7,18,1},new int[]{7,20,1},new int[]{7,22,1},new int[]{8,12,1},
            new int[]{8,14,1},new int[]{9,2,1},new int[]{9,4,1},new int[]{9,6,1},new int[]{9,8,1},new int[]{9,10,1},new int[]{9,16,1},new int[]{9,18,1},new int[]{9,20,1},new int[]{9,22,1},new int[]{9,24,1},
            new int[]{10,12,1},new int[]{10,14,1},new int[]{11,4,1},new int[]{11,6,1},new int[]{11,8,1},new int[]{11,18,1},new int[]{11,20,1},new int[]{11,22,1},new int[]{12,12,1},new int[]{12,14,1},
            new int[]{13,5,1},new int[]{13,7,1},new int[]{13,19,1},new int[]{13,21,1},new int[]{14,13,1},new int[]{15,6,1},new int[]{15,20,1},new int[]{4,6,2},new int[]{4,20,2},new int[]{5,13,2},
            new int[]{6,6,2},new int[]{6,20,2},new int[]{7,13,2},new int[]{8,5,2},new int[]{8,7,2},new int[]{8,19,2},new int[]{8,21,2},new int[]{9,3,2},new int[]{9,9,2},new int[]{9,13,2},new int[]{9,17,2},
            new int[]{9,23,2},new int[]{10,5,2},new int[]{10,7,2},new int[]{10,19,2},new int[]{10,21,2},new int[]{11,13,2},new int[]{12,6,2},new int[]{12,20,2},new int[]{13,13,2},new int[]{14,6,2},
            new int[]{14,20,2},new int[]{6,13,3},new int[]{8,6,3},new int[]{8,13,3},new int[]{8,20,3},new int[]{10,6,3},new int[]{10,13,3},new int[]{10,20,3},new int[]{12,13,3},new int[]{7,13,4},
            new int[]{9,13,4},new int[]{11,13,4},
        };

        int[][] castle = new int[][] {
          new int[]{2,0,0}, new int[]{2,2,0}, new int[]{2,4,0}, new int[]{2,6,0}, new int[]{2,8,0}, new int[]{2,10,0}, new int[]{2,12,0},
          new int[]{4,0,0}, new int[]{4,2,0}, new int[]{4,4,0}, new int[]{4,6,0}, new int[]{4,8,0}, new int[]{4,10,0}, new int[]{4,12,0},
          new int[]{6,0,0}, new int[]{6,2,0}, new int[]{6,4,0}, new int[]{6,6,0}, new int[]{6,8,0}, new int[]{6,10,0}, new int[]{6,12,0},
          new int[]{8,0,0}, new int[]{8,2,0}, new int[]{8,4,0}, new int[]{8,6,0}, new int[]{8,8,0}, new int[]{8,10,0}, new int[]{8,12,0},
          new int[]{10,0,0}, new int[]{10,2,0}, new int[]{10,4,0}, new int[]{10,6,0}, new int[]{10,8,0}, new int[]{10,10,0}, new int[]{10,12,0},
          new int[]{12,0,0}, new int[]{12,2,0}, new int[]{12,4,0}, new int[]{12,6,0}, new int[]{12,8,0}, new int[]{12,10,0}, new int[]{12,12,0},
          new int[]{14,0,0}, new int[]{14,2,0}, new int[]{14,4,0}, new int[]{14,6,0}, new int[]{14,8,0}, new int[]{14,10,0}, new int[]{14,12,0},
          new int[]{2,0,1}, new int[]{2,2,1}, new int[]{2,4,1}, new int[]{2,6,1}, new int[]{2,8,1}, new int[]{2,10,1}, new int[]{2,12,1},
          new int[]{4,0,1}, new int[]{4,12,1}, new int[]{6,0,1}, new int[]{6,4,1}, new int[]{6,6,1}, new int[]{6,8,1}, new int[]{6,12,1},
          new int[]{8,0,1}, new int[]{8,4,1}, new int[]{8,6,1}, new int[]{8,8,1}, new int[]{8,12,1}, new int[]{10,0,1}, new int[]{10,4,1},
          new int[]{10,6,1}, new int[]{10,8,1}, new int[]{10,12,1}, new int[]{12,0,1}, new int[]{12,12,1}, new int[]{14,0,1}, new int[]{14,2,1},
          new int[]{14,4,1}, new int[]{14,6,1}, new int[]{14,8,1}, new int[]{14,10,1}, new int[]{14,12,1}, new int[]{2,0,2}, new int[]{2,2,2},
          new int[]{2,4,2}, new int[]{2,6,2}, new int[]{2,8,2}, new int[]{2,10,2}, new int[]{2,12,2}, new int[]{4,0,2}, new int[]{4,12,2},
          new int[]{6,0,2}, new int[]{6,12,2}, new int[]{8,0,2}, new int[]{8,5,2}, new int[]{8,7,2}, new int[]{8,12,2}, new int[]{10,0,2},
          new int[]{10,12,2}, new int[]{12,0,2}, new int[]{12,12,2}, new int[]{14,0,2}, new int[]{14,2,2}, new int[]{14,4,2}, new int[]{14,6,2},
          new int[]{14,8,2}, new int[]{14,10,2}, new int[]{14,12,2}, new int[]{2,0,3}, new int[]{2,2,3}, new int[]{2,4,3}, new int[]{2,6,3},
          new int[]{2,8,3}, new int[]{2,10,3}, new int[]{2,12,3}, new int[]{4,0,3}, new int[]{4,12,3}, new int[]{6,0,3}, new int[]{6,12,3},
          new int[]{8,0,3}, new int[]{8,12,3}, new int[]{10,0,3}, new int[]{10,12,3}, new int[]{12,0,3}, new int[]{12,12,3}, new int[]{14,0,3},
          new int[]{14,2,3}, new int[]{14,4,3}, new int[]{14,6,3}, new int[]{14,8,3}, new int[]{14,10,3}, new int[]{14,12,3}, new int[]{2,0,4},
          new int[]{2,4,4}, new int[]{2,8,4}, new int[]{2,12,4}, new int[]{6,0,4}, new int[]{6,12,4}, new int[]{10,0,4}, new int[]{10,12,4},
          new int[]{14,0,4}, new int[]{14,4,4}, new int[]{14,8,4}, new int[]{14,12,4},
        };

        // Остров
        int[][] layouto = new int[][] {
          new int[]{1, 5, 0}, new int[]{1, 7, 0}, new int[]{1, 9, 0}, new int[]{1, 11, 0}, new int[]{1, 13, 0}, new int[]{3, 3, 0},
          new int[]{3, 5, 0}, new int[]{3, 7, 0}, new int[]{3, 9, 0}, new int[]{3, 11, 0}, new int[]{3, 13, 0}, new int[]{3, 15, 0},
          new int[]{5, 1, 0}, new int[]{5, 3, 0}, new int[]{5, 5, 0}, new int[]{5, 7, 0}, new int[]{5, 9, 0}, new int[]{5, 11, 0},
          new int[]{5, 13, 0}, new int[]{5, 15, 0}, new int[]{5, 17, 0}, new int[]{7, 0, 0}, new int[]{7, 2, 0}, new int[]{7, 4, 0},
          new int[]{7, 6, 0}, new int[]{7, 12, 0}, new int[]{7, 14, 0}, new int[]{7, 16, 0}, new int[]{7, 18, 0}, new int[]{9, 0, 0},
          new int[]{9, 2, 0}, new int[]{9, 4, 0}, new int[]{9, 6, 0}, new int[]{2, 9, 1}, new int[]{9, 12, 0}, new int[]{9, 14, 0},
          new int[]{9, 16, 0}, new int[]{9, 18, 0}, new int[]{11, 0, 0}, new int[]{11, 2, 0}, new int[]{11, 4, 0}, new int[]{11, 6, 0},
          new int[]{11, 12, 0}, new int[]{11, 14, 0}, new int[]{11, 16, 0}, new int[]{11, 18, 0}, new int[]{13, 1, 0}, new int[]{13, 3, 0},
          new int[]{13, 5, 0}, new int[]{13, 7, 0}, new int[]{13, 9, 0}, new int[]{13, 11, 0}, new int[]{13, 13, 0}, new int[]{13, 15, 0},
          new int[]{13, 17, 0}, new int[]{15, 3, 0}, new int[]{15, 5, 0}, new int[]{15, 7, 0}, new int[]{15, 9, 0}, new int[]{15, 11, 0},
          new int[]{15, 13, 0}, new int[]{15, 15, 0}, new int[]{17, 5, 0}, new int[]{17, 7, 0}, new int[]{17, 9, 0}, new int[]{17, 11, 0},
          new int[]{17, 13, 0}, new int[]{2, 6, 1}, new int[]{2, 12, 1}, new int[]{4, 4, 1}, new int[]{4, 6, 1}, new int[]{4, 12, 1},
          new int[]{4, 14, 1}, new int[]{6, 2, 1}, new int[]{6, 4, 1}, new int[]{6, 6, 1}, new int[]{6, 12, 1}, new int[]{6, 14, 1},
          new int[]{6, 16, 1}, new int[]{8, 0, 1}, new int[]{8, 2, 1}, new int[]{8, 4, 1}, new int[]{8, 6, 1}, new int[]{8, 12, 1},
          new int[]{8, 14, 1}, new int[]{8, 16, 1}, new int[]{8, 18, 1}, new int[]{16, 9, 1}, new int[]{10, 0, 1}, new int[]{10, 2, 1}, new int[]{10, 4, 1}, new int[]{10, 6, 1}, new int[]{10, 12, 1},
          new int[]{10, 14, 1}, new int[]{10, 16, 1}, new int[]{10, 18, 1}, new int[]{12, 2, 1}, new int[]{12, 4, 1}, new int[]{12, 6, 1},
          new int[]{12, 12, 1}, new int[]{12, 14, 1}, new int[]{12, 16, 1}, new int[]{14, 4, 1}, new int[]{14, 6, 1}, new int[]{14, 12, 1},
          new int[]{14, 14, 1}, new int[]{16, 6, 1}, new int[]{16, 12, 1}, new int[]{4, 5, 2}, new int[]{4, 13, 2}, new int[]{6, 5, 2},
          new int[]{6, 13, 2}, new int[]{7, 3, 2}, new int[]{7, 15, 2}, new int[]{8, 5, 2}, new int[]{8, 13, 2}, new int[]{9, 1, 2},
          new int[]{9, 3, 2}, new int[]{9, 15, 2}, new int[]{9, 17, 2}, new int[]{10, 5, 2}, new int[]{10, 13, 2}, new int[]{11, 3, 2},
          new int[]{11, 15, 2}, new int[]{12, 5, 2}, new int[]{12, 13, 2}, new int[]{14, 5, 2}, new int[]{14, 13, 2}, new int[]{7, 5, 3},
          new int[]{7, 13, 3}, new int[]{8, 3, 3}, new int[]{8, 15, 3}, new int[]{9, 5, 3}, new int[]{9, 13, 3}, new int[]{10, 3, 3},
          new int[]{10, 15, 3}, new int[]{11, 5, 3}, new int[]{11, 13, 3}, new int[]{8, 5, 4}, new int[]{8, 13, 4}, new int[]{9, 3, 4},
          new int[]{9, 15, 4}, new int[]{10, 5, 4}, new int[]{10, 13, 4}
        };

        // Окошко
        int[][] hatch = new int[][] {
          new int[]{1, 8, 0}, new int[]{1, 10, 0}, new int[]{1, 12, 0}, new int[]{1, 14, 0}, new int[]{1, 16, 0}, new int[]{1, 18, 0},
          new int[]{1, 20, 0}, new int[]{1, 22, 0}, new int[]{3, 8, 0}, new int[]{3, 11, 0}, new int[]{3, 15, 0}, new int[]{3, 19, 0},
          new int[]{3, 22, 0}, new int[]{5, 8, 0}, new int[]{5, 11, 0}, new int[]{5, 15, 0}, new int[]{5, 19, 0}, new int[]{5, 22, 0},
          new int[]{7, 8, 0}, new int[]{7, 11, 0}, new int[]{7, 15, 0}, new int[]{7, 19, 0}, new int[]{7, 22, 0}, new int[]{9, 8, 0},
          new int[]{9, 11, 0}, new int[]{9, 15, 0}, new int[]{9, 19, 0}, new int[]{9, 22, 0}, new int[]{11, 8, 0}, new int[]{11, 11, 0},
          new int[]{11, 15, 0}, new int[]{11, 19, 0}, new int[]{11, 22, 0}, new int[]{13, 8, 0}, new int[]{13, 11, 0}, new int[]{13, 15, 0},
          new int[]{13, 19, 0}, new int[]{13, 22, 0}, new int[]{15, 8, 0}, new int[]{15, 10, 0}, new int[]{15, 12, 0}, new int[]{15, 14, 0},
          new int[]{15, 16, 0}, new int[]{15, 18, 0}, new int[]{15, 20, 0}, new int[]{15, 22, 0}, new int[]{1, 11, 1}, new int[]{1, 13, 1},
          new int[]{1, 15, 1}, new int[]{1, 17, 1}, new int[]{1, 19, 1}, new int[]{2, 9, 1}, new int[]{2, 21, 1}, new int[]{3, 12, 1},
          new int[]{3, 15, 1}, new int[]{3, 18, 1}, new int[]{4, 9, 1}, new int[]{4, 21, 1}, new int[]{5, 12, 1}, new int[]{5, 15, 1},
          new int[]{5, 18, 1}, new int[]{6, 9, 1}, new int[]{6, 21, 1}, new int[]{7, 12, 1}, new int[]{7, 15, 1}, new int[]{7, 18, 1},
          new int[]{8, 9, 1}, new int[]{8, 21, 1}, new int[]{9, 12, 1}, new int[]{9, 15, 1}, new int[]{9, 18, 1}, new int[]{10, 9, 1},
          new int[]{10, 21, 1}, new int[]{11, 12, 1}, new int[]{11, 15, 1}, new int[]{11, 18, 1}, new int[]{12, 9, 1}, new int[]{12, 21, 1},
          new int[]{13, 12, 1}, new int[]{13, 15, 1}, new int[]{13, 18, 1}, new int[]{14, 9, 1}, new int[]{14, 21, 1}, new int[]{15, 11, 1},
          new int[]{15, 13, 1}, new int[]{15, 15, 1}, new int[]{15, 17, 1}, new int[]{15, 19, 1}, new int[]{1, 12, 2}, new int[]{1, 14, 2},
          new int[]{1, 16, 2}, new int[]{1, 18, 2}, new int[]{3, 10, 2}, new int[]{3, 14, 2}, new int[]{3, 16, 2}, new int[]{3, 20, 2},
          new int[]{5, 10, 2}, new int[]{5, 14, 2}, new int[]{5, 16, 2}, new int[]{5, 20, 2}, new int[]{7, 10, 2}, new int[]{7, 14, 2},
          new int[]{7, 16, 2}, new int[]{7, 20, 2}, new int[]{9, 10, 2}, new int[]{9, 14, 2}, new int[]{9, 16, 2}, new int[]{9, 20, 2},
          new int[]{11, 10, 2}, new int[]{11, 14, 2}, new int[]{11, 16, 2}, new int[]{11, 20, 2}, new int[]{13, 10, 2}, new int[]{13, 14, 2},
          new int[]{13, 16, 2}, new int[]{13, 20, 2}, new int[]{15, 12, 2}, new int[]{15, 14, 2}, new int[]{15, 16, 2}, new int[]{15, 18, 2},
          new int[]{1, 13, 3}, new int[]{1, 15, 3}, new int[]{1, 17, 3}, new int[]{3, 10, 3}, new int[]{3, 15, 3}, new int[]{3, 20, 3},
          new int[]{5, 10, 3}, new int[]{5, 15, 3}, new int[]{5, 20, 3}, new int[]{7, 10, 3}, new int[]{7, 15, 3}, new int[]{7, 20, 3},
          new int[]{9, 10, 3}, new int[]{9, 15, 3}, new int[]{9, 20, 3}, new int[]{11, 10, 3}, new int[]{11, 15, 3}, new int[]{11, 20, 3},
          new int[]{13, 10, 3}, new int[]{13, 15, 3}, new int[]{13, 20, 3}, new int[]{15, 13, 3}, new int[]{15, 15, 3}, new int[]{15, 17, 3}
        };

        // Алмаз
        int[][] diamond = new int[][] {
          new int[]{0, 8, 0}, new int[]{2, 6, 0}, new int[]{2, 10, 0}, new int[]{3, 8, 0}, new int[]{4, 4, 0}, new int[]{4, 12, 0},
          new int[]{5, 6, 0}, new int[]{5, 10, 0}, new int[]{6, 2, 0}, new int[]{6, 8, 0}, new int[]{6, 14, 0}, new int[]{7, 4, 0},
          new int[]{7, 12, 0}, new int[]{8, 0, 0}, new int[]{8, 2, 0}, new int[]{8, 6, 0}, new int[]{8, 8, 0}, new int[]{8, 10, 0},
          new int[]{8, 14, 0}, new int[]{8, 16, 0}, new int[]{9, 4, 0}, new int[]{9, 12, 0}, new int[]{10, 2, 0}, new int[]{10, 8, 0},
          new int[]{10, 14, 0}, new int[]{11, 6, 0}, new int[]{11, 10, 0}, new int[]{12, 4, 0}, new int[]{12, 12, 0}, new int[]{13, 8, 0},
          new int[]{14, 6, 0}, new int[]{14, 10, 0}, new int[]{16, 8, 0}, new int[]{0, 8, 1}, new int[]{2, 6, 1}, new int[]{2, 8, 1},
          new int[]{2, 10, 1}, new int[]{4, 4, 1}, new int[]{4, 6, 1}, new int[]{4, 10, 1}, new int[]{4, 12, 1}, new int[]{5, 8, 1},
          new int[]{6, 2, 1}, new int[]{6, 4, 1}, new int[]{6, 6, 1}, new int[]{6, 10, 1}, new int[]{6, 12, 1}, new int[]{6, 14, 1},
          new int[]{8, 0, 1}, new int[]{8, 2, 1}, new int[]{8, 5, 1}, new int[]{8, 8, 1}, new int[]{8, 11, 1}, new int[]{8, 14, 1},
          new int[]{8, 16, 1}, new int[]{10, 2, 1}, new int[]{10, 4, 1}, new int[]{10, 6, 1}, new int[]{10, 10, 1}, new int[]{10, 12, 1},
          new int[]{10, 14, 1}, new int[]{11, 8, 1}, new int[]{12, 4, 1}, new int[]{12, 6, 1}, new int[]{12, 10, 1}, new int[]{12, 12, 1},
          new int[]{14, 6, 1}, new int[]{14, 8, 1}, new int[]{14, 10, 1}, new int[]{16, 8, 1}, new int[]{0, 8, 2}, new int[]{2, 6, 2},
          new int[]{2, 8, 2}, new int[]{2, 10, 2}, new int[]{4, 4, 2}, new int[]{4, 6, 2}, new int[]{4, 8, 2}, new int[]{4, 10, 2},
          new int[]{4, 12, 2}, new int[]{6, 2, 2}, new int[]{6, 4, 2}, new int[]{6, 12, 2}, new int[]{6, 14, 2}, new int[]{7, 7, 2},
          new int[]{7, 9, 2}, new int[]{8, 0, 2}, new int[]{8, 2, 2}, new int[]{8, 4, 2}, new int[]{8, 12, 2}, new int[]{8, 14, 2},
          new int[]{8, 16, 2}, new int[]{9, 7, 2}, new int[]{9, 9, 2}, new int[]{10, 2, 2}, new int[]{10, 4, 2}, new int[]{10, 12, 2},
          new int[]{10, 14, 2}, new int[]{12, 4, 2}, new int[]{12, 6, 2}, new int[]{12, 8, 2}, new int[]{12, 10, 2}, new int[]{12, 12, 2},
          new int[]{14, 6, 2}, new int[]{14, 8, 2}, new int[]{14, 10, 2}, new int[]{16, 8, 2}, new int[]{0, 8, 3}, new int[]{2, 6, 3},
          new int[]{2, 10, 3}, new int[]{3, 8, 3}, new int[]{4, 4, 3}, new int[]{4, 12, 3}, new int[]{5, 6, 3}, new int[]{5, 10, 3},
          new int[]{6, 8, 3}, new int[]{7, 5, 3}, new int[]{7, 11, 3}, new int[]{8, 0, 3}, new int[]{8, 3, 3}, new int[]{8, 8, 3},
          new int[]{8, 13, 3}, new int[]{8, 16, 3}, new int[]{9, 5, 3}, new int[]{9, 11, 3}, new int[]{10, 8, 3}, new int[]{11, 6, 3},
          new int[]{11, 10, 3}, new int[]{12, 4, 3}, new int[]{12, 12, 3}, new int[]{13, 8, 3}, new int[]{14, 6, 3}, new int[]{14, 10, 3},
          new int[]{16, 8, 3}, new int[]{4, 8, 4}, new int[]{6, 6, 4}, new int[]{6, 8, 4}, new int[]{6, 10, 4}, new int[]{8, 6, 4},
          new int[]{8, 8, 4}, new int[]{8, 10, 4}, new int[]{10, 6, 4}, new int[]{10, 8, 4}, new int[]{10, 10, 4}, new int[]{12, 8, 4}
        };

        // Архипелаг
        int[][] ostrova = new int[][] {
          new int[3], new int[]{0, 2, 0}, new int[]{0, 4, 0}, new int[]{0, 6, 0}, new int[]{0, 8, 0}, new int[]{0, 10, 0},
          new int[]{2, 0, 0}, new int[]{2, 2, 0}, new int[]{2, 4, 0}, new int[]{2, 6, 0}, new int[]{2, 8, 0}, new int[]{2, 10, 0},
          new int[]{4, 0, 0}, new int[]{4, 2, 0}, new int[]{4, 4, 0}, new int[]{4, 6, 0}, new int[]{4, 8, 0}, new int[]{4, 10, 0},
          new int[]{6, 0, 0}, new int[]{6, 2, 0}, new int[]{6, 4, 0}, new int[]{6, 6, 0}, new int[]{6, 8, 0}, new int[]{6, 10, 0},
          new int[]{8, 0, 0}, new int[]{8, 2, 0}, new int[]{8, 4, 0}, new int[]{8, 6, 0}, new int[]{8, 8, 0}, new int[]{8, 10, 0},
          new int[]{10, 0, 0}, new int[]{10, 2, 0}, new int[]{10, 4, 0}, new int[]{10, 6, 0}, new int[]{10, 8, 0}, new int[]{10, 10, 0},
          new int[]{12, 0, 0}, new int[]{12, 2, 0}, new int[]{12, 4, 0}, new int[]{12, 6, 0}, new int[]{12, 8, 0}, new int[]{12, 10, 0},
          new int[]{14, 0, 0}, new int[]{14, 2, 0}, new int[]{14, 4, 0}, new int[]{14, 6, 0}, new int[]{14, 8, 0}, new int[]{14, 10, 0},
          new int[]{16, 0, 0}, new int[]{16, 2, 0}, new int[]{16, 4, 0}, new int[]{16, 6, 0}, new int[]{16, 8, 0}, new int[]{16, 10, 0},
          new int[]{0, 0, 1}, new int[]{0, 2, 1}, new int[]{0, 4, 1}, new int[]{0, 6, 1}, new int[]{0, 8, 1}, new int[]{0, 10, 1},
          new int[]{2, 0, 1}, new int[]{2, 2, 1}, new int[]{2, 4, 1}, new int[]{2, 6, 1}, new int[]{2, 8, 1}, new int[]{2, 10, 1},
          new int[]{4, 0, 1}, new int[]{4, 2, 1}, new int[]{4, 4, 1}, new int[]{4, 6, 1}, new int[]{4, 8, 1}, new int[]{4, 10, 1},
          new int[]{6, 0, 1}, new int[]{6, 2, 1}, new int[]{6, 4, 1}, new int[]{6, 6, 1}, new int[]{6, 8, 1}, new int[]{6, 10, 1},
          new int[]{8, 0, 1}, new int[]{8, 2, 1}, new int[]{8, 4, 1}, new int[]{8, 6, 1}, new int[]{8, 8, 1}, new int[]{8, 10, 1},
          new int[]{10, 0, 1}, new int[]{10, 2, 1}, new int[]{10, 4, 1}, new int[]{10, 6, 1}, new int[]{10, 8, 1}, new int[]{10, 10, 1},
          new int[]{12, 0, 1}, new int[]{12, 2, 1}, new int[]{12, 4, 1}, new int[]{12, 6, 1}, new int[]{12, 8, 1}, new int[]{12, 10, 1},
          new int[]{14, 0, 1}, new int[]{14, 2, 1}, new int[]{14, 4, 1}, new int[]{14, 6, 1}, new int[]{14, 8, 1}, new int[]{14, 10, 1},
          new int[]{16, 0, 1}, new int[]{16, 2, 1}, new int[]{16, 4, 1}, new int[]{16, 6, 1}, new int[]{16, 8, 1}, new int[]{16, 10, 1},
          new int[]{1, 1, 2}, new int[]{1, 5, 2}, new int[]{1, 9, 2}, new int[]{3, 3, 2}, new int[]{3, 7, 2}, new int[]{5, 1, 2},
          new int[]{5, 5, 2}, new int[]{5, 9, 2}, new int[]{7, 3, 2}, new int[]{7, 7, 2}, new int[]{9, 1, 2}, new int[]{9, 5, 2},
          new int[]{9, 9, 2}, new int[]{11, 3, 2}, new int[]{11, 7, 2}, new int[]{13, 1, 2}, new int[]{13, 5, 2}, new int[]{13, 9, 2},
          new int[]{15, 3, 2}, new int[]{15, 7, 2}, new int[]{1, 5, 3}, new int[]{3, 3, 3}, new int[]{3, 7, 3}, new int[]{5, 1, 3},
          new int[]{5, 5, 3}, new int[]{5, 9, 3}, new int[]{7, 3, 3}, new int[]{7, 7, 3}, new int[]{9, 1, 3}, new int[]{9, 5, 3},
          new int[]{9, 9, 3}, new int[]{11, 3, 3}, new int[]{11, 7, 3}, new int[]{13, 5, 3}, new int[]{15, 3, 3}, new int[]{15, 7, 3}
        };

        // Арена
        int[][] arena = new int[][] {
          new int[3], new int[]{0, 2, 0}, new int[]{0, 4, 0}, new int[]{0, 6, 0}, new int[]{0, 8, 0}, new int[]{0, 10, 0}, new int[]{0, 14, 0},
          new int[]{0, 16, 0}, new int[]{0, 18, 0}, new int[]{0, 20, 0}, new int[]{0, 22, 0}, new int[]{0, 24, 0}, new int[]{2, 0, 0},
          new int[]{2, 2, 0}, new int[]{2, 4, 0}, new int[]{2, 6, 0}, new int[]{2, 18, 0}, new int[]{2, 20, 0}, new int[]{2, 22, 0}, new int[]{2, 24, 0},
          new int[]{4, 0, 0}, new int[]{4, 2, 0}, new int[]{4, 4, 0}, new int[]{4, 10, 0}, new int[]{4, 12, 0}, new int[]{4, 14, 0}, new int[]{4, 20, 0},
          new int[]{4, 22, 0}, new int[]{4, 24, 0}, new int[]{6, 0, 0}, new int[]{6, 2, 0}, new int[]{6, 10, 0}, new int[]{6, 12, 0}, new int[]{6, 14, 0},
          new int[]{6, 22, 0}, new int[]{6, 24, 0}, new int[]{8, 0, 0}, new int[]{8, 2, 0}, new int[]{8, 4, 0}, new int[]{8, 10, 0}, new int[]{8, 12, 0},
          new int[]{8, 14, 0}, new int[]{8, 20, 0}, new int[]{8, 22, 0}, new int[]{8, 24, 0}, new int[]{10, 0, 0}, new int[]{10, 2, 0}, new int[]{10, 4, 0},
          new int[]{10, 6, 0}, new int[]{10, 18, 0}, new int[]{10, 20, 0}, new int[]{10, 22, 0}, new int[]{10, 24, 0}, new int[]{12, 0, 0}, new int[]{12, 2, 0},
          new int[]{12, 4, 0}, new int[]{12, 6, 0}, new int[]{12, 8, 0}, new int[]{12, 10, 0}, new int[]{12, 14, 0}, new int[]{12, 16, 0}, new int[]{12, 18, 0},
          new int[]{12, 20, 0}, new int[]{12, 22, 0}, new int[]{12, 24, 0}, new int[]{0, 0, 1}, new int[]{0, 2, 1}, new int[]{0, 4, 1}, new int[]{0, 6, 1},
          new int[]{0, 18, 1}, new int[]{0, 20, 1}, new int[]{0, 22, 1}, new int[]{0, 24, 1}, new int[]{2, 0, 1}, new int[]{2, 2, 1}, new int[]{2, 4, 1},
          new int[]{2, 20, 1}, new int[]{2, 22, 1}, new int[]{2, 24, 1}, new int[]{4, 0, 1}, new int[]{4, 2, 1}, new int[]{4, 22, 1}, new int[]{4, 24, 1},
          new int[]{6, 0, 1}, new int[]{6, 12, 1}, new int[]{6, 24, 1}, new int[]{8, 0, 1}, new int[]{8, 2, 1}, new int[]{8, 22, 1}, new int[]{8, 24, 1},
          new int[]{10, 0, 1}, new int[]{10, 2, 1}, new int[]{10, 4, 1}, new int[]{10, 20, 1}, new int[]{10, 22, 1}, new int[]{10, 24, 1}, new int[]{12, 0, 1},
          new int[]{12, 2, 1}, new int[]{12, 4, 1}, new int[]{12, 6, 1}, new int[]{12, 18, 1}, new int[]{12, 20, 1}, new int[]{12, 22, 1}, new int[]{12, 24, 1},
          new int[]{0, 0, 2}, new int[]{0, 2, 2}, new int[]{0, 4, 2}, new int[]{0, 20, 2}, new int[]{0, 22, 2}, new int[]{0, 24, 2}, new int[]{2, 0, 2},
          new int[]{2, 2, 2}, new int[]{2, 22, 2}, new int[]{2, 24, 2}, new int[]{4, 0, 2}, new int[]{4, 24, 2}, new int[]{8, 0, 2}, new int[]{8, 24, 2},
          new int[]{10, 0, 2}, new int[]{10, 2, 2}, new int[]{10, 22, 2}, new int[]{10, 24, 2}, new int[]{12, 0, 2}, new int[]{12, 2, 2}, new int[]{12, 4, 2},
          new int[]{12, 20, 2}, new int[]{12, 22, 2}, new int[]{12, 24, 2}, new int[]{0, 0, 3}, new int[]{0, 2, 3}, new int[]{0, 22, 3}, new int[]{0, 24, 3},
          new int[]{2, 0, 3}, new int[]{2, 24, 3}, new int[]{10, 0, 3}, new int[]{10, 24, 3}, new int[]{12, 0, 3}, new int[]{12, 2, 3}, new int[]{12, 22, 3},
          new int[]{12, 24, 3}, new int[]{0, 0, 4}, new int[]{0, 24, 4}, new int[]{12, 0, 4}, new int[]{12, 24, 4}
        };

        // Массив
        int[][] array = new int[][] {
          new int[]{1, 12, 0}, new int[]{1, 14, 0}, new int[]{1, 16, 0}, new int[]{1, 18, 0}, new int[]{1, 20, 0}, new int[]{1, 22, 0},
          new int[]{3, 13, 0}, new int[]{3, 15, 0}, new int[]{3, 17, 0}, new int[]{3, 19, 0}, new int[]{3, 21, 0}, new int[]{3, 23, 0},
          new int[]{5, 12, 0}, new int[]{5, 14, 0}, new int[]{5, 16, 0}, new int[]{5, 18, 0}, new int[]{5, 20, 0}, new int[]{5, 22, 0},
          new int[]{7, 11, 0}, new int[]{7, 13, 0}, new int[]{7, 15, 0}, new int[]{7, 17, 0}, new int[]{7, 19, 0}, new int[]{7, 21, 0},
          new int[]{7, 23, 0}, new int[]{9, 12, 0}, new int[]{9, 14, 0}, new int[]{9, 16, 0}, new int[]{9, 18, 0}, new int[]{9, 20, 0},
          new int[]{9, 22, 0}, new int[]{11, 13, 0}, new int[]{11, 15, 0}, new int[]{11, 17, 0}, new int[]{11, 19, 0}, new int[]{11, 21, 0},
          new int[]{11, 23, 0}, new int[]{13, 12, 0}, new int[]{13, 14, 0}, new int[]{13, 16, 0}, new int[]{13, 18, 0}, new int[]{13, 20, 0},
          new int[]{13, 22, 0}, new int[]{1, 12, 1}, new int[]{1, 14, 1}, new int[]{1, 16, 1}, new int[]{1, 18, 1}, new int[]{1, 20, 1},
          new int[]{3, 15, 1}, new int[]{3, 17, 1}, new int[]{3, 19, 1}, new int[]{3, 21, 1}, new int[]{3, 23, 1}, new int[]{5, 12, 1},
          new int[]{5, 14, 1}, new int[]{5, 16, 1}, new int[]{5, 18, 1}, new int[]{5, 20, 1}, new int[]{7, 13, 1}, new int[]{7, 15, 1},
          new int[]{7, 17, 1}, new int[]{7, 19, 1}, new int[]{7, 21, 1}, new int[]{7, 23, 1}, new int[]{9, 12, 1}, new int[]{9, 14, 1},
          new int[]{9, 16, 1}, new int[]{9, 18, 1}, new int[]{9, 20, 1}, new int[]{11, 15, 1}, new int[]{11, 17, 1}, new int[]{11, 19, 1},
          new int[]{11, 21, 1}, new int[]{11, 23, 1}, new int[]{13, 12, 1}, new int[]{13, 14, 1}, new int[]{13, 16, 1}, new int[]{13, 18, 1},
          new int[]{13, 20, 1}, new int[]{1, 12, 2}, new int[]{1, 14, 2}, new int[]{1, 16, 2}, new int[]{1, 18, 2}, new int[]{3, 17, 2},
          new int[]{3, 19, 2}, new int[]{3, 21, 2}, new int[]{3, 23, 2}, new int[]{5, 12, 2}, new int[]{5, 14, 2}, new int[]{5, 16, 2},
          new int[]{5, 18, 2}, new int[]{7, 15, 2}, new int[]{7, 17, 2}, new int[]{7, 19, 2}, new int[]{7, 21, 2}, new int[]{7, 23, 2},
          new int[]{9, 12, 2}, new int[]{9, 14, 2}, new int[]{9, 16, 2}, new int[]{9, 18, 2}, new int[]{11, 17, 2}, new int[]{11, 19, 2},
          new int[]{11, 21, 2}, new int[]{11, 23, 2}, new int[]{13, 12, 2}, new int[]{13, 14, 2}, new int[]{13, 16, 2}, new int[]{13, 18, 2},
          new int[]{1, 12, 3}, new int[]{1, 14, 3}, new int[]{1, 16, 3}, new int[]{3, 19, 3}, new int[]{3, 21, 3}, new int[]{3, 23, 3},
          new int[]{5, 12, 3}, new int[]{5, 14, 3}, new int[]{5, 16, 3}, new int[]{7, 17, 3}, new int[]{7, 19, 3}, new int[]{7, 21, 3},
          new int[]{7, 23, 3}, new int[]{9, 12, 3}, new int[]{9, 14, 3}, new int[]{9, 16, 3}, new int[]{11, 19, 3}, new int[]{11, 21, 3},
          new int[]{11, 23, 3}, new int[]{13, 12, 3}, new int[]{13, 14, 3}, new int[]{13, 16, 3}, new int[]{2, 12, 4}, new int[]{3, 21, 4},
          new int[]{4, 12, 4}, new int[]{4, 23, 4}, new int[]{6, 12, 4}, new int[]{6, 23, 4}, new int[]{7, 19, 4}, new int[]{7, 21, 4},
          new int[]{8, 12, 4}, new int[]{8, 23, 4}, new int[]{10, 12, 4}, new int[]{10, 23, 4}, new int[]{11, 21, 4}, new int[]{12, 12, 4}
        };

        // Жалюзи
        int[][] louver = new int[][] {
          new int[]{0, 1, 0}, new int[]{0, 3, 0}, new int[]{0, 5, 0}, new int[]{0, 7, 0}, new int[]{0, 9, 0}, new int[]{0, 11, 0}, new int[]{0, 13, 0},
          new int[]{0, 15, 0}, new int[]{0, 17, 0}, new int[]{0, 19, 0}, new int[]{0, 21, 0}, new int[]{0, 23, 0}, new int[]{0, 25, 0}, new int[]{0, 27, 0},
          new int[]{2, 1, 0}, new int[]{2, 7, 0}, new int[]{2, 11, 0}, new int[]{2, 14, 0}, new int[]{2, 17, 0}, new int[]{2, 21, 0}, new int[]{2, 27, 0},
          new int[]{4, 1, 0}, new int[]{4, 7, 0}, new int[]{4, 11, 0}, new int[]{4, 14, 0}, new int[]{4, 17, 0}, new int[]{4, 21, 0}, new int[]{4, 27, 0},
          new int[]{6, 1, 0}, new int[]{6, 7, 0}, new int[]{6, 11, 0}, new int[]{6, 14, 0}, new int[]{6, 17, 0}, new int[]{6, 21, 0}, new int[]{6, 27, 0},
          new int[]{8, 1, 0}, new int[]{8, 7, 0}, new int[]{8, 11, 0}, new int[]{8, 14, 0}, new int[]{8, 17, 0}, new int[]{8, 21, 0}, new int[]{8, 27, 0},
          new int[]{10, 1, 0}, new int[]{10, 7, 0}, new int[]{10, 11, 0}, new int[]{10, 14, 0}, new int[]{10, 17, 0}, new int[]{10, 21, 0}, new int[]{10, 27, 0},
          new int[]{12, 1, 0}, new int[]{12, 3, 0}, new int[]{12, 5, 0}, new int[]{12, 7, 0}, new int[]{12, 9, 0}, new int[]{12, 11, 0}, new int[]{12, 13, 0},
          new int[]{12, 15, 0}, new int[]{12, 17, 0}, new int[]{12, 19, 0}, new int[]{12, 21, 0}, new int[]{12, 23, 0}, new int[]{12, 25, 0}, new int[]{12, 27, 0},
          new int[]{0, 1, 1}, new int[]{0, 12, 1}, new int[]{0, 14, 1}, new int[]{0, 16, 1}, new int[]{0, 27, 1}, new int[]{1, 6, 1}, new int[]{1, 8, 1},
          new int[]{1, 20, 1}, new int[]{1, 22, 1}, new int[]{2, 1, 1}, new int[]{2, 27, 1}, new int[]{3, 6, 1}, new int[]{3, 8, 1}, new int[]{3, 12, 1},
          new int[]{3, 14, 1}, new int[]{3, 16, 1}, new int[]{3, 20, 1}, new int[]{3, 22, 1}, new int[]{4, 1, 1}, new int[]{4, 27, 1}, new int[]{5, 6, 1},
          new int[]{5, 8, 1}, new int[]{5, 20, 1}, new int[]{5, 22, 1}, new int[]{6, 1, 1}, new int[]{6, 12, 1}, new int[]{6, 14, 1}, new int[]{6, 16, 1},
          new int[]{6, 27, 1}, new int[]{7, 6, 1}, new int[]{7, 8, 1}, new int[]{7, 20, 1}, new int[]{7, 22, 1}, new int[]{8, 1, 1}, new int[]{8, 27, 1},
          new int[]{9, 6, 1}, new int[]{9, 8, 1}, new int[]{9, 12, 1}, new int[]{9, 14, 1}, new int[]{9, 16, 1}, new int[]{9, 20, 1}, new int[]{9, 22, 1},
          new int[]{10, 1, 1}, new int[]{10, 27, 1}, new int[]{11, 6, 1}, new int[]{11, 8, 1}, new int[]{11, 20, 1}, new int[]{11, 22, 1}, new int[]{12, 1, 1},
          new int[]{12, 12, 1}, new int[]{12, 14, 1}, new int[]{12, 16, 1}, new int[]{12, 27, 1}, new int[]{0, 1, 2}, new int[]{0, 27, 2}, new int[]{2, 1, 2},
          new int[]{2, 7, 2}, new int[]{2, 14, 2}, new int[]{2, 21, 2}, new int[]{2, 27, 2}, new int[]{4, 1, 2}, new int[]{4, 7, 2}, new int[]{4, 14, 2},
          new int[]{4, 21, 2}, new int[]{4, 27, 2}, new int[]{6, 7, 2}, new int[]{6, 14, 2}, new int[]{6, 21, 2}, new int[]{8, 1, 2}, new int[]{8, 7, 2},
          new int[]{8, 14, 2}, new int[]{8, 21, 2}, new int[]{8, 27, 2}, new int[]{10, 1, 2}, new int[]{10, 7, 2}, new int[]{10, 14, 2}, new int[]{10, 21, 2},
          new int[]{10, 27, 2}, new int[]{12, 1, 2}, new int[]{12, 27, 2}, new int[]{6, 14, 3}
        };

        // Король
        int[][] kr = new int[][] {
          new int[]{2, 8, 0}, new int[]{2, 10, 0}, new int[]{2, 12, 0}, new int[]{2, 24, 0}, new int[]{2, 26, 0}, new int[]{2, 28, 0}, new int[]{3, 14, 0},
          new int[]{3, 16, 0}, new int[]{3, 18, 0}, new int[]{3, 20, 0}, new int[]{3, 22, 0}, new int[]{4, 8, 0}, new int[]{4, 12, 0}, new int[]{4, 24, 0},
          new int[]{4, 28, 0}, new int[]{6, 8, 0}, new int[]{6, 10, 0}, new int[]{6, 12, 0}, new int[]{6, 24, 0}, new int[]{6, 26, 0}, new int[]{6, 28, 0},
          new int[]{8, 9, 0}, new int[]{8, 16, 0}, new int[]{8, 18, 0}, new int[]{8, 20, 0}, new int[]{8, 27, 0}, new int[]{10, 9, 0}, new int[]{10, 16, 0},
          new int[]{10, 20, 0}, new int[]{10, 27, 0}, new int[]{12, 9, 0}, new int[]{12, 16, 0}, new int[]{12, 18, 0}, new int[]{12, 20, 0}, new int[]{12, 27, 0},
          new int[]{14, 8, 0}, new int[]{14, 10, 0}, new int[]{14, 12, 0}, new int[]{14, 24, 0}, new int[]{14, 26, 0}, new int[]{14, 28, 0}, new int[]{16, 8, 0},
          new int[]{16, 12, 0}, new int[]{16, 24, 0}, new int[]{16, 28, 0}, new int[]{17, 14, 0}, new int[]{17, 16, 0}, new int[]{17, 18, 0}, new int[]{17, 20, 0},
          new int[]{17, 22, 0}, new int[]{18, 8, 0}, new int[]{18, 10, 0}, new int[]{18, 12, 0}, new int[]{18, 24, 0}, new int[]{18, 26, 0}, new int[]{18, 28, 0},
          new int[]{2, 8, 1}, new int[]{2, 10, 1}, new int[]{2, 12, 1}, new int[]{2, 24, 1}, new int[]{2, 26, 1}, new int[]{2, 28, 1}, new int[]{3, 14, 1},
          new int[]{3, 16, 1}, new int[]{3, 18, 1}, new int[]{3, 20, 1}, new int[]{3, 22, 1}, new int[]{4, 8, 1}, new int[]{4, 12, 1}, new int[]{4, 24, 1},
          new int[]{4, 28, 1}, new int[]{6, 8, 1}, new int[]{6, 10, 1}, new int[]{6, 12, 1}, new int[]{6, 24, 1}, new int[]{6, 26, 1}, new int[]{6, 28, 1},
          new int[]{8, 9, 1}, new int[]{8, 16, 1}, new int[]{8, 18, 1}, new int[]{8, 20, 1}, new int[]{8, 27, 1}, new int[]{10, 9, 1}, new int[]{10, 16, 1},
          new int[]{10, 20, 1}, new int[]{10, 27, 1}, new int[]{12, 9, 1}, new int[]{12, 16, 1}, new int[]{12, 18, 1}, new int[]{12, 20, 1}, new int[]{12, 27, 1},
          new int[]{14, 8, 1}, new int[]{14, 10, 1}, new int[]{14, 12, 1}, new int[]{14, 24, 1}, new int[]{14, 26, 1}, new int[]{14, 28, 1}, new int[]{16, 8, 1},
          new int[]{16, 12, 1}, new int[]{16, 24, 1}, new int[]{16, 28, 1}, new int[]{17, 14, 1}, new int[]{17, 16, 1}, new int[]{17, 18, 1}, new int[]{17, 20, 1},
          new int[]{17, 22, 1}, new int[]{18, 8, 1}, new int[]{18, 10, 1}, new int[]{18, 12, 1}, new int[]{18, 24, 1}, new int[]{18, 26, 1}, new int[]{18, 28, 1},
          new int[]{2, 8, 2}, new int[]{2, 12, 2}, new int[]{2, 24, 2}, new int[]{2, 28, 2}, new int[]{3, 16, 2}, new int[]{3, 20, 2}, new int[]{6, 8, 2},
          new int[]{6, 12, 2}, new int[]{6, 24, 2}, new int[]{6, 28, 2}, new int[]{8, 16, 2}, new int[]{8, 18, 2}, new int[]{8, 20, 2}, new int[]{10, 9, 2},
          new int[]{10, 16, 2}, new int[]{10, 20, 2}, new int[]{10, 27, 2}, new int[]{12, 16, 2}, new int[]{12, 18, 2}, new int[]{12, 20, 2}, new int[]{14, 8, 2},
          new int[]{14, 12, 2}, new int[]{14, 24, 2}, new int[]{14, 28, 2}, new int[]{17, 16, 2}, new int[]{17, 20, 2}, new int[]{18, 8, 2}, new int[]{18, 12, 2},
          new int[]{18, 24, 2}, new int[]{18, 28, 2}, new int[]{9, 18, 3}, new int[]{11, 18, 3}
        };

        int[][] afi = new int[][] {
          new int[]{1, 3, 0}, new int[]{1, 7, 0}, new int[]{1, 11, 0}, new int[]{2, 1, 0}, new int[]{2, 5, 0}, new int[]{2, 9, 0},
          new int[]{2, 13, 0}, new int[]{3, 3, 0}, new int[]{3, 7, 0}, new int[]{3, 11, 0}, new int[]{4, 1, 0}, new int[]{4, 13, 0},
          new int[]{5, 3, 0}, new int[]{5, 7, 0}, new int[]{5, 11, 0}, new int[]{8, 0, 0}, new int[]{8, 2, 0}, new int[]{8, 4, 0},
          new int[]{8, 6, 0}, new int[]{8, 8, 0}, new int[]{8, 10, 0}, new int[]{8, 12, 0}, new int[]{8, 14, 0}, new int[]{11, 3, 0},
          new int[]{11, 7, 0}, new int[]{11, 11, 0}, new int[]{12, 1, 0}, new int[]{12, 13, 0}, new int[]{13, 3, 0}, new int[]{13, 7, 0},
          new int[]{13, 11, 0}, new int[]{14, 1, 0}, new int[]{14, 5, 0}, new int[]{14, 9, 0}, new int[]{14, 13, 0}, new int[]{15, 3, 0},
          new int[]{15, 7, 0}, new int[]{15, 11, 0}, new int[]{1, 3, 1}, new int[]{1, 7, 1}, new int[]{1, 11, 1}, new int[]{2, 1, 1},
          new int[]{2, 5, 1}, new int[]{2, 9, 1}, new int[]{2, 13, 1}, new int[]{3, 3, 1}, new int[]{3, 7, 1}, new int[]{3, 11, 1},
          new int[]{4, 1, 1}, new int[]{4, 13, 1}, new int[]{5, 3, 1}, new int[]{5, 7, 1}, new int[]{5, 11, 1}, new int[]{8, 1, 1},
          new int[]{8, 3, 1}, new int[]{8, 5, 1}, new int[]{8, 7, 1}, new int[]{8, 9, 1}, new int[]{8, 11, 1}, new int[]{8, 13, 1},
          new int[]{11, 3, 1}, new int[]{11, 7, 1}, new int[]{11, 11, 1}, new int[]{12, 1, 1}, new int[]{12, 13, 1}, new int[]{13, 3, 1},
          new int[]{13, 7, 1}, new int[]{13, 11, 1}, new int[]{14, 1, 1}, new int[]{14, 5, 1}, new int[]{14, 9, 1}, new int[]{14, 13, 1},
          new int[]{15, 3, 1}, new int[]{15, 7, 1}, new int[]{15, 11, 1}, new int[]{2, 2, 2}, new int[]{2, 4, 2}, new int[]{2, 6, 2},
          new int[]{2, 8, 2}, new int[]{2, 10, 2}, new int[]{2, 12, 2}, new int[]{4, 1, 2}, new int[]{4, 3, 2}, new int[]{4, 7, 2},
          new int[]{4, 11, 2}, new int[]{4, 13, 2}, new int[]{7, 2, 2}, new int[]{7, 4, 2}, new int[]{7, 6, 2}, new int[]{7, 8, 2},
          new int[]{7, 10, 2}, new int[]{7, 12, 2}, new int[]{9, 2, 2}, new int[]{9, 4, 2}, new int[]{9, 6, 2}, new int[]{9, 8, 2},
          new int[]{9, 10, 2}, new int[]{9, 12, 2}, new int[]{12, 1, 2}, new int[]{12, 3, 2}, new int[]{12, 7, 2}, new int[]{12, 11, 2},
          new int[]{12, 13, 2}, new int[]{14, 2, 2}, new int[]{14, 4, 2}, new int[]{14, 6, 2}, new int[]{14, 8, 2}, new int[]{14, 10, 2},
          new int[]{14, 12, 2}, new int[]{2, 2, 3}, new int[]{2, 4, 3}, new int[]{2, 6, 3}, new int[]{2, 8, 3}, new int[]{2, 10, 3},
          new int[]{2, 12, 3}, new int[]{8, 2, 3}, new int[]{8, 4, 3}, new int[]{8, 6, 3}, new int[]{8, 8, 3}, new int[]{8, 10, 3},
          new int[]{8, 12, 3}, new int[]{14, 2, 3}, new int[]{14, 4, 3}, new int[]{14, 6, 3}, new int[]{14, 8, 3}, new int[]{14, 10, 3},
          new int[]{14, 12, 3}, new int[]{2, 3, 4}, new int[]{2, 5, 4}, new int[]{2, 7, 4}, new int[]{2, 9, 4}, new int[]{2, 11, 4},
          new int[]{8, 1, 4}, new int[]{8, 3, 4}, new int[]{8, 5, 4}, new int[]{8, 7, 4}, new int[]{8, 9, 4}, new int[]{8, 11, 4},
          new int[]{8, 13, 4}, new int[]{14, 3, 4}, new int[]{14, 5, 4}, new int[]{14, 7, 4}, new int[]{14, 9, 4}, new int[]{14, 11, 4}
        };

        // Высокая равнина
        int[][] axz = new int[][] {
          new int[]{0, 2, 0}, new int[]{0, 4, 0}, new int[]{0, 6, 0}, new int[]{0, 8, 0}, new int[]{0, 10, 0}, new int[]{0, 12, 0}, new int[]{0, 14, 0},
          new int[]{0, 16, 0}, new int[]{0, 18, 0}, new int[]{2, 0, 0}, new int[]{2, 2, 0}, new int[]{2, 4, 0}, new int[]{2, 6, 0}, new int[]{2, 8, 0},
          new int[]{2, 10, 0}, new int[]{2, 12, 0}, new int[]{2, 14, 0}, new int[]{2, 16, 0}, new int[]{2, 18, 0}, new int[]{2, 20, 0}, new int[]{4, 0, 0},
          new int[]{4, 2, 0}, new int[]{4, 4, 0}, new int[]{4, 6, 0}, new int[]{4, 8, 0}, new int[]{4, 10, 0}, new int[]{4, 12, 0}, new int[]{4, 14, 0},
          new int[]{4, 16, 0}, new int[]{4, 18, 0}, new int[]{4, 20, 0}, new int[]{6, 0, 0}, new int[]{6, 2, 0}, new int[]{6, 4, 0}, new int[]{6, 6, 0},
          new int[]{6, 8, 0}, new int[]{6, 10, 0}, new int[]{6, 12, 0}, new int[]{6, 14, 0}, new int[]{6, 16, 0}, new int[]{6, 18, 0}, new int[]{6, 20, 0},
          new int[]{8, 0, 0}, new int[]{8, 2, 0}, new int[]{8, 4, 0}, new int[]{8, 6, 0}, new int[]{8, 8, 0}, new int[]{8, 10, 0}, new int[]{8, 12, 0},
          new int[]{8, 14, 0}, new int[]{8, 16, 0}, new int[]{8, 18, 0}, new int[]{10, 2, 0}, new int[]{10, 4, 0}, new int[]{10, 6, 0}, new int[]{10, 8, 0},
          new int[]{10, 10, 0}, new int[]{10, 12, 0}, new int[]{10, 14, 0}, new int[]{10, 16, 0}, new int[]{0, 4, 1}, new int[]{0, 6, 1}, new int[]{0, 8, 1},
          new int[]{0, 10, 1}, new int[]{0, 12, 1}, new int[]{0, 14, 1}, new int[]{0, 16, 1}, new int[]{2, 2, 1}, new int[]{2, 4, 1}, new int[]{2, 6, 1},
          new int[]{2, 8, 1}, new int[]{2, 10, 1}, new int[]{2, 12, 1}, new int[]{2, 14, 1}, new int[]{2, 16, 1}, new int[]{2, 18, 1}, new int[]{4, 2, 1},
          new int[]{4, 4, 1}, new int[]{4, 6, 1}, new int[]{4, 8, 1}, new int[]{4, 10, 1}, new int[]{4, 12, 1}, new int[]{4, 14, 1}, new int[]{4, 16, 1},
          new int[]{4, 18, 1}, new int[]{6, 2, 1}, new int[]{6, 4, 1}, new int[]{6, 6, 1}, new int[]{6, 8, 1}, new int[]{6, 10, 1}, new int[]{6, 12, 1},
          new int[]{6, 14, 1}, new int[]{6, 16, 1}, new int[]{6, 18, 1}, new int[]{8, 2, 1}, new int[]{8, 4, 1}, new int[]{8, 6, 1}, new int[]{8, 8, 1},
          new int[]{8, 10, 1}, new int[]{8, 12, 1}, new int[]{8, 14, 1}, new int[]{8, 16, 1}, new int[]{10, 4, 1}, new int[]{10, 6, 1}, new int[]{10, 8, 1},
          new int[]{10, 10, 1}, new int[]{1, 6, 2}, new int[]{1, 8, 2}, new int[]{1, 10, 2}, new int[]{1, 12, 2}, new int[]{1, 14, 2}, new int[]{1, 16, 2},
          new int[]{3, 4, 2}, new int[]{3, 6, 2}, new int[]{3, 8, 2}, new int[]{3, 10, 2}, new int[]{3, 12, 2}, new int[]{3, 14, 2}, new int[]{3, 16, 2},
          new int[]{5, 4, 2}, new int[]{5, 6, 2}, new int[]{5, 8, 2}, new int[]{5, 10, 2}, new int[]{5, 12, 2}, new int[]{5, 14, 2}, new int[]{5, 16, 2},
          new int[]{8, 4, 2}, new int[]{8, 6, 2}, new int[]{8, 8, 2}, new int[]{8, 10, 2}, new int[]{10, 4, 2}, new int[]{10, 6, 2}, new int[]{10, 8, 2},
          new int[]{10, 10, 2}, new int[]{1, 14, 3}, new int[]{1, 16, 3}, new int[]{3, 14, 3}, new int[]{3, 16, 3}, new int[]{9, 5, 3}, new int[]{9, 7, 3},
          new int[]{9, 9, 3}, new int[]{2, 15, 4}, new int[]{9, 6, 4}, new int[]{9, 8, 4}
        };

        // Мост
        int[][] bridge = new int[][] {
          new int[]{0, 1, 0}, new int[]{2, 1, 0}, new int[]{4, 1, 0}, new int[]{6, 1, 0}, new int[]{8, 1, 0}, new int[]{10, 1, 0}, new int[]{12, 1, 0},
          new int[]{14, 1, 0}, new int[]{0, 1, 1}, new int[]{2, 1, 1}, new int[]{4, 1, 1}, new int[]{6, 1, 1}, new int[]{8, 1, 1}, new int[]{10, 1, 1},
          new int[]{12, 1, 1}, new int[]{14, 1, 1}, new int[]{0, 1, 2}, new int[]{2, 1, 2}, new int[]{4, 1, 2}, new int[]{6, 1, 2}, new int[]{8, 1, 2},
          new int[]{10, 1, 2}, new int[]{12, 1, 2}, new int[]{14, 1, 2}, new int[]{0, 1, 3}, new int[]{2, 1, 3}, new int[]{4, 1, 3}, new int[]{6, 1, 3},
          new int[]{8, 1, 3}, new int[]{10, 1, 3}, new int[]{12, 1, 3}, new int[]{14, 1, 3}, new int[]{0, 27, 0}, new int[]{2, 27, 0}, new int[]{4, 27, 0},
          new int[]{6, 27, 0}, new int[]{8, 27, 0}, new int[]{10, 27, 0}, new int[]{12, 27, 0}, new int[]{14, 27, 0}, new int[]{0, 27, 1}, new int[]{2, 27, 1},
          new int[]{4, 27, 1}, new int[]{6, 27, 1}, new int[]{8, 27, 1}, new int[]{10, 27, 1}, new int[]{12, 27, 1}, new int[]{14, 27, 1}, new int[]{0, 27, 2},
          new int[]{2, 27, 2}, new int[]{4, 27, 2}, new int[]{6, 27, 2}, new int[]{8, 27, 2}, new int[]{10, 27, 2}, new int[]{12, 27, 2}, new int[]{14, 27, 2},
          new int[]{0, 27, 3}, new int[]{2, 27, 3}, new int[]{4, 27, 3}, new int[]{6, 27, 3}, new int[]{8, 27, 3}, new int[]{10, 27, 3}, new int[]{12, 27, 3},
          new int[]{14, 27, 3}, new int[]{2, 3, 0}, new int[]{4, 3, 0}, new int[]{6, 3, 0}, new int[]{8, 3, 0}, new int[]{10, 3, 0}, new int[]{12, 3, 0},
          new int[]{2, 3, 1}, new int[]{4, 3, 1}, new int[]{6, 3, 1}, new int[]{8, 3, 1}, new int[]{10, 3, 1}, new int[]{12, 3, 1}, new int[]{2, 3, 2},
          new int[]{4, 3, 2}, new int[]{6, 3, 2}, new int[]{8, 3, 2}, new int[]{10, 3, 2}, new int[]{12, 3, 2}, new int[]{2, 25, 0}, new int[]{4, 25, 0},
          new int[]{6, 25, 0}, new int[]{8, 25, 0}, new int[]{10, 25, 0}, new int[]{12, 25, 0}, new int[]{2, 25, 1}, new int[]{4, 25, 1}, new int[]{6, 25, 1},
          new int[]{8, 25, 1}, new int[]{10, 25, 1}, new int[]{12, 25, 1}, new int[]{2, 25, 2}, new int[]{4, 25, 2}, new int[]{6, 25, 2}, new int[]{8, 25, 2},
          new int[]{10, 25, 2}, new int[]{12, 25, 2}, new int[]{4, 5, 0}, new int[]{6, 5, 0}, new int[]{8, 5, 0}, new int[]{10, 5, 0}, new int[]{4, 5, 1},
          new int[]{6, 5, 1}, new int[]{8, 5, 1}, new int[]{10, 5, 1}, new int[]{4, 23, 0}, new int[]{6, 23, 0}, new int[]{8, 23, 0}, new int[]{10, 23, 0}, new int[]{4, 23, 1}, new int[]{6, 23, 1}, new int[]{8, 23, 1}, new int[]{10, 23, 1}, new int[]{6, 7, 0}, new int[]{8, 7, 0}, new int[]{6, 21, 0}, new int[]{8, 21, 0}, new int[]{7, 9, 0}, new int[]{7, 11, 0}, new int[]{7, 13, 0}, new int[]{7, 15, 0}, new int[]{7, 17, 0}, new int[]{7, 19, 0}, new int[]{7, 10, 1}, new int[]{7, 12, 1}, new int[]{7, 14, 1}, new int[]{7, 16, 1}, new int[]{7, 18, 1}, new int[]{7, 11, 2}, new int[]{7, 13, 2}, new int[]{7, 15, 2}, new int[]{7, 17, 2}, new int[]{7, 12, 3}, new int[]{7, 14, 3}, new int[]{7, 16, 3}, new int[]{7, 13, 4}, new int[]{7, 15, 4}, new int[]{5, 16, 0}, new int[]{5, 12, 0}, new int[]{9, 16, 0}, new int[]{9, 12, 0}
        };

        public MahBoard(RelativeLayout cnv)
            : base(cnv)
        {
            main = new OrdRelativeLayout(Card._Activity);



            canva.AddView(main);

            mUtils.Stat.Load();
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void autofinishStart()
        {
        }

        public override void DealGolf()
        {
        }

        public override void DealNext()
        {
        }

        public override void Dispose()
        {
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;

            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();

                Mah.DifferentTextures = Data.User1;
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                byte[] signature = new byte[] { 211, 211, 211, 1 };
                tiles.FromBytes(signature, array);

                for (int i = 0; i < tiles.Count; i++)
                {
                    tiles[i].active = true;
                    tiles[i].stateupdated += M_stateupdated;
                    tiles[i].posY = i;
                    main.AddView(tiles[i]);
                }

                infoupdate();
                Data.stop = 0;
                StartTimer();
                resize();
                return true;
            }

            return false;
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.User1 = 0;
            undo.Clear();
            dm(BoardState.Undo);
            dm(BoardState.ClearMsg);

            Mah.TextureMode = mSettings.LoadInt("mahgr", Mah.TextureMode);
            Mah.DifferentTextures = 2;
            StopTimer();

            if (!regenerate)
            {
                mSound.PlayEffect("/DSound/SmallShuffle.mp3");
                Random rnd = new Random(DateTime.Now.Millisecond);

                if (Mah.TextureMode == 2)
                    Mah.DifferentTextures = rnd.Next(0, 5);
                else if (Mah.TextureMode == 1)
                    Mah.DifferentTextures = 5;

                Data.User1 = Mah.DifferentTextures;
            }

            Data.setggd();
            makecolumns();

            MColGen gen = new MColGen();
            gen.Num = layout.Length;
            gen.Generate(regenerate);

            if (Mah.DifLevel == 2)
            {
                while (gen.Count > 0)
                {
                    Mah m = gen.Get();
                    m.stateupdated += M_stateupdated;
                    m.active = true;
                    m.posY = tiles.Count;
                    tiles.Add(m);
                    main.AddView(m);
                }
            }
            else
            {
                while (gen.Count > 0)
                {
                    Mah m = gen.Get();
                    m.stateupdated += M_stateupdated;
                    m.active = true;
                    m.posY = tiles.Count;

                    if (tiles.Count > 0 && !IsPair(tiles[0], m))
                        tiles.Insert(0, m);
                    else
                        tiles.Add(m);
                }

                for (int i = 0; i < tiles.Count; i++)
                    main.AddView(tiles[i]);
            }

            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);
            byte[] signature = new byte[] { 211, 211, 211, 1 };
            tiles.SaveToStream(signature, stream);

            if (!isundo)
                undo.Save();

            return true;
        }

        public override void TimerProc()
        {
            Data.time++;

            if (Data.time % 30 == 0 && Data.s4et - 2 >= 0)
                Data.s4et -= 2;

            infoupdate();
        }

        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        void makeundo()
        {
            MemoryStream ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        int Min(int index)
        {
            int res = int.MaxValue;
            for (int i = 0; i < layout.Length; i++)
                if (res > layout[i][index])
                    res = layout[i][index];

            return res;
        }

        void makecolumns()
        {
            Games gid = Data.ggd.gid;

            switch (gid)
            {
                case Games.HIGHPLAIN: layout = axz; break;
                case Games.TRUEMAHJONGANTIQUITY: layout = afi; break;
                case Games.TRUEMAHJONGCASTLE: layout = castle; break;
                case Games.TRUEMAHJONGO: layout = layouto; break;
                case Games.TRUEMAHJONGD: layout = diamond; break;
                case Games.TRUEMAHJONGV: layout = ostrova; break;
                case Games.TRUEMAHJONGKR: layout = kr; break;
                case Games.TRUEMAHJONGARENA: layout = arena; break;
                case Games.TRUEMAHJONGARRAY: layout = array; break;
                case Games.TRUEMAHJONGLOUVER: layout = louver; break;
                case Games.HATCH: layout = hatch; break;
                case Games.TIEREDPYRAMID: layout = p2; break;
                case Games.TRUEMAHJONGBRIDGE: layout = bridge; break;
                default: layout = classiclayout; break;
            }

            main.RemoveAllViews();
            tiles = new Mahs();

            while (Min(0) > 0)
                for (int i = 0; i < layout.Length; i++)
                    layout[i][0]--;

            while (Min(1) > 0)
                for (int i = 0; i < layout.Length; i++)
                    layout[i][1]--;

            rows = 0;
            cols = 0;

            for (int i = 0; i < layout.Length; i++)
            {
                if (cols < layout[i][1])
                    cols = layout[i][1];
                if (rows < layout[i][0])
                    rows = layout[i][0];
            }

            rows++;
            cols++;
            rows = (int)Math.Ceiling((double)rows / 2);
            cols = (int)Math.Ceiling((double)cols / 2);
        }

        int _w;
        int _h;
        int cardh;
        int cardw;
        void size(int w, int h)
        {
            _w = w;
            _h = h;

            main.SetWH(w, h);

            resize();
        }

        void resize()
        {
            if (_h == 0 || _w == 0 || rows <= 0 || cols <= 0)
                return;

            int s = 3;

            if (_w > _h)
            {
                cardh = _h / rows;
                cardw = Mah.wh(cardh);

                while (cardw * cols >= _w)
                    cardw--;

                cardh = Mah.hw(cardw);

                while (cardh * rows >= _h)
                    cardh--;

                cardw = Mah.wh(cardh);

                while ((cardh * rows < _h - (cardh / s)) && (cardw * cols < _w - (cardw / s)))
                {
                    cardh++;
                    cardw = Mah.wh(cardh);
                }
            }
            else
            {
                cardw = _w / cols;
                cardh = Mah.hw(cardw);

                while (cardh * rows >= _h)
                    cardh--;

                cardw = Mah.wh(cardh);

                while (cardw * cols >= _w)
                    cardw--;
                cardh = Mah.hw(cardw);

                while ((cardh * rows < _h - (cardh / s)) && (cardw * cols < _w - (cardw / s)))
                {
                    cardw++;
                    cardh = Mah.hw(cardw);
                }
            }

            int w = (_w - ((cardw - Mah._tz) * cols));
            
            if (w < 0)
                w = 0;
            else
                w /= 2;

            int h = (_h - ((cardh - Mah._tz) * rows));

            if (h < 0)
                h = 0;
            else
                h /= 2;

            Data.cw = cardw;
            Data.ch = Card.shfromw((int)Data.cw);

            if ((int)Android.OS.Build.VERSION.SdkInt < 21)
                main.clear();

            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].Size(cardw, cardh, w + ((cardw - Mah._tz) / 2) * layout[i][1], h + ((cardh - Mah._tz) / 2) * layout[i][0] - (layout[i][2] * 3));
                tiles[i].SetZ((1000 * layout[i][2]) + (cols * layout[i][1]) + (rows * layout[i][0]));

                if ((int)Android.OS.Build.VERSION.SdkInt < 21)
                    main.Add((1000 * layout[i][2]) + (cols * layout[i][1]) + (rows * layout[i][0]), i);

                Rect r = new Rect(w + ((cardw / 2) * layout[i][1]), h + ((cardh / 2) * layout[i][0]), w + ((cardw / 2) * layout[i][1]) + cardw - 2, h + ((cardh / 2) * layout[i][0]) + cardh - 2);
                tiles[i].rect = r;
                tiles[i].rect2 = new Rect(r.Left - 4, r.Top, ((r.Left - 4) + r.Width()) + 4, r.Top + r.Height());
                tiles[i].rect3 = new Rect(r.Left, r.Top, r.Left + r.Width() + 4, r.Top + r.Height());

                tiles[i].zpos = layout[i][2];
                tiles[i].TextureType = layout[i][2];
            }

            if ((int)Android.OS.Build.VERSION.SdkInt < 21)
                main.sort();
        }

        public override bool ForMove(Card c)
        {
            if (Data.time == 0)
                StartTimer();

            return false;
        }

        bool IsFree(Mah c)
        {
            int r = 0;
            int l = 0;

            if (c.Disabled)
                return false;

            for (int i = 0; i < tiles.Count; i++)
                if (!tiles[i].Equals(c) && !tiles[i].Disabled)
                {
                    if (tiles[i].zpos > c.zpos && mRect.IsIntersectRect(tiles[i].rect, c.rect))
                        return false;

                    if (tiles[i].zpos == c.zpos)
                    {
                        if (l == 0 && mRect.IsIntersectRect(tiles[i].rect, c.rect2))
                            l++;
                        if (r == 0 && mRect.IsIntersectRect(tiles[i].rect, c.rect3))
                            r++;

                        if (r > 0 && l > 0)
                            return false;
                    }
                }

            return true;
        }

        Mah Selected()
        {
            for (int i = 0; i < tiles.Count; i++)
                if (!tiles[i].Disabled && tiles[i].IsSelected)
                    return tiles[i];

            return null;
        }

        static bool IsPair(Mah c1, Mah c2)
        {
            if (c1.Value == c2.Value)
                return true;
            if (c1.Value >= 34 && c1.Value <= 37 && c2.Value >= 34 && c2.Value <= 37)
                return true;
            if (c1.Value >= 38 && c1.Value <= 41 && c2.Value >= 38 && c2.Value <= 41)
                return true;

            return false;
        }

        void M_stateupdated(object sender, MahArgs e)
        {
            if (Data.stop == 1 || Data.state != 0)
                return;

            if (Data.time == 0)
                StartTimer();

            if (e.Type == MahAction.Tap)
            {
                Mah m = sender as Mah;
                Mah s = Selected();

                if (m != null && IsFree(m))
                {
                    if (m.IsSelected)
                        m.Deselect();
                    else
                    {
                        if (s != null)
                        {
                            s.Deselect();

                            if (IsPair(s, m))
                            {
                                makeundo();
                                mSound.PlayEffect("/DSound/removepair.mp3");
                                m.Disabled = true;
                                s.Disabled = true;
                                Score(20);
                                chk();
                            }
                            else
                                m.Select();
                        }
                        else
                            m.Select();
                    }
                }
            }
        }

        Mah FindPair(Mah c)
        {
            if (IsFree(c))
            {
                for (int i = 0; i < tiles.Count; i++)
                    if (!tiles[i].Equals(c) && IsPair(c, tiles[i]) && IsFree(tiles[i]))
                        return tiles[i];
            }

            return null;
        }

        void chk()
        {
            bool hasnot = true;
            bool lost = true;

            for (int i = 0; i < tiles.Count; i++)
            {
                if (!tiles[i].Disabled)
                    hasnot = false;
                if (FindPair(tiles[i]) != null)
                    lost = false;
            }

            if (hasnot)
                dm(BoardState.Win);
            else if (lost)
                dm(BoardState.None, Res.ByName("YOULOST"));
        }
    };
}
